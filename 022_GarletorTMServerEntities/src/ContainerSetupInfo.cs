using System;
using System.Runtime.Serialization;
using System.Linq;
using static Garletor.Enterprise.Api.Factories.CeafManagers;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.TMServer.Api.ObjectModel;

namespace Garletor.TMServer.Entities
{
	/// <summary>
	/// Container on which sql server resides and serialized container object via Ceaf
	/// </summary>
	[DataContract]
	public class ContainerSetupInfo
	{
		/// <summary>
		/// Username that will be used to contact the container.  New user name and password will 
		/// be ignored if this is supplied.
		/// </summary>
		[DataMember]
		public string Username { get; set; }

		/// <summary>
		/// Password that will be used to contact the container.  New user name and password will
		/// be ignored if this is supplied.
		/// </summary>
		[DataMember]
		public string Password { get; set; }

		/// <summary>
		/// Are both a user name and a password supplied.
		/// </summary>
		public bool NewUserId
		{
			get
			{
				// Both must be non-empty; a user name without a password does not count as new
				// credentials.
				return !String.IsNullOrEmpty(Username) && !String.IsNullOrEmpty(Password);
			}
		}

		/// <summary>
		/// Should the windows identity be used for the container credentials because the new username and 
		/// password are not supplied.
		/// </summary>
		public bool UseWindowsContext
		{
			get
			{
				// Only the user name is checked, so a password given without a user name still
				// selects the Windows identity.
				return String.IsNullOrEmpty(Username);
			}
		}

		/// <summary>
		/// Container info object specified as an XML string..
		/// </summary>
		[DataMember]
		public string ContainerInfoObjectXml { get; set; }

		/// <summary>
		/// Get the specified container info object as a ceaf collection.
		/// </summary>
		/// <returns></returns>
		public ICeafObjectCollection GetContainerInfoCeafObject()
		{
			// ContainerInfoObjectXml is passed as is; a null or empty value is handled however the
			// factory handles it.
			ICeafObjectCollection coll = ObjectModelManager.CreateCeafObjectCollection(ContainerInfoObjectXml);
			return coll;
		}

		/// <summary>
		/// Set the specified container info object from a ceaf collection.
		/// </summary>
		/// <param name="col"></param>
		public void SetContainerInfoCeafObject(ICeafObjectCollection col)
		{
			// Throws a null reference when col is null.
			ContainerInfoObjectXml = col.ToXml();
		}

		/// <summary>
		/// Initialises a new instance of the class.
		/// </summary>
		/// <param name="userName"></param>
		/// <param name="passWord"></param>
		/// <param name="containerInfoObjectXml"></param>
		public ContainerSetupInfo(string userName, string passWord, string containerInfoObjectXml)
		{
			Username = userName;
			Password = passWord;
			ContainerInfoObjectXml = containerInfoObjectXml;
		}

		/// <summary>
		/// Default constructor required to support serialization.
		/// </summary>
		public ContainerSetupInfo()
		{
		}
	}
}
