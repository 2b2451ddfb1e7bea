using System;
using System.Linq;
using System.Runtime.Serialization;
using Garletor.LanguagePlatform.Core;
using Garletor.TMServer.Entities.ObjectModel;

namespace Garletor.TMServer.Entities
{
	/// <summary>
	/// Context of <see cref="PersistentObjectToken"/>
	/// </summary>
	[DataContract]
	public class TMToken : IExtensibleDataObject 
	{
		public TMToken() : base()
		{
		}
		
		public TMToken(Guid tmId, Guid containerId)
			: this()
		{
			TranslationMemoryGuid = tmId;
			ContainerId = containerId;
		}

		/// <summary>
		/// Organization ID
		/// </summary>
		[DataMember(IsRequired = false)]
		public Guid OrganizationId
		{
			get;
			set;
		}

		/// <summary>
		/// TM Container ID
		/// </summary>
		[DataMember(IsRequired = false)]
		public Guid ContainerId
		{
			get;
			set;
		}

		/// <summary>
		/// Some persistent object context.
		/// </summary>
		[DataMember(IsRequired = false)]
		public PersistentObjectToken Token
		{
			get 
			{
				if (null == _token)
				{
					// Created on first read so TranslationMemoryGuid and TranslationMemoryId can
					// be set on a fresh token.
					_token = new PersistentObjectToken();
				}
				return _token; 
			}
			set { _token = value; }
		}

		/// <summary>
		/// Translation Memory Guid from the PersistentObjectToken
		/// </summary>
		public Guid TranslationMemoryGuid
		{
			get
			{
				return Token.Guid;
			}
			set
			{
				Token.Guid = value;
			}
		}

		/// <summary>
		/// Translation Memory Id from the PersistentObjectToken
		/// </summary>
		public int TranslationMemoryId
		{
			get
			{
				return Token.Id;
			}
			set
			{
				Token.Id = value;
			}
		}

		/// <summary>
		/// Copies the context values to the target token.
		/// </summary>
		public void CopyContextTo(TMToken target)
		{
			if (null == target)
			{
				throw new ArgumentNullException("target");
			}

			target.OrganizationId = OrganizationId;
			target.ContainerId = ContainerId;
			// The token object is shared, not copied, so changing its Guid or Id through either
			// TMToken affects both.
			target.Token = Token;
		}

		/// <summary>
		/// Copies the context values from the source token.
		/// </summary>
		public void CopyContextFrom(TMToken source)
		{
			if (null == source)
			{
				throw new ArgumentNullException("source");
			}

			OrganizationId = source.OrganizationId;
			ContainerId = source.ContainerId;
			// Shares the source's token object as well.
			Token = source.Token;
		}

		public TMSecurityContext SecurityContext
		{
			get
			{
				if (null == _securityContext)
				{
					// Cached on first use; changing OrganizationId or the TM guid afterwards
					// leaves the old context in place.
					_securityContext = new TMSecurityContext(OrganizationId, "garletor.tmserver.tm", TranslationMemoryGuid);
				}
				return _securityContext;
			}
		}

		/// <summary>
		/// Keeps unknown data members received during deserialisation so they are written back when
		/// the token is sent on.
		/// </summary>
		public System.Runtime.Serialization.ExtensionDataObject ExtensionData
		{
			get;
			set;
		}

		#region Members

		private PersistentObjectToken _token;
		private TMSecurityContext _securityContext;

		#endregion
	}
}
