/*
 * Holds the host, port, user name and password used to reach an ETS server, with every field
 * serializable as a data contract member, and compares two sets by value. The shorter constructors
 * chain to the four-argument one and fill in localhost, port 80 and null credentials.
 */
using System;
using System.Runtime.Serialization;

namespace Garletor.LanguagePlatform.ETSConnector
{
	[DataContract]
	public class ETSConnectionParameters
	{
		private static readonly string _DefaultHost = "localhost";

		private static readonly int _DefaultPort = 80;

		/// <summary>
		/// Data contract serialization writes these private fields directly, so renaming a field
		/// changes the serialized form.
		/// </summary>
		[DataMember]
		private string _Host	= null;

		[DataMember]
		private int _Port	= 0;

		[DataMember]
		private string _UID	= null;
		
		[DataMember]
		private string _PWD	= null;

		/// <summary>
		/// Example: new ETSConnectionParameters() gives Host "localhost", Port 80, and null UID and
		/// PWD.
		/// </summary>
		public ETSConnectionParameters() : this(_DefaultHost, _DefaultPort, null, null)
		{}

		public ETSConnectionParameters(string host) : this(host, _DefaultPort, null, null)
		{}

		public ETSConnectionParameters(string host, int port) : this(host, port, null, null)
		{}

		public ETSConnectionParameters(string host, int port, string uid, string pwd)
		{
			_Host	= host;
			_Port	= port;
			_UID	= uid;
			_PWD	= pwd;
		}

		public string Host
		{
			get
			{
				return _Host;
			}
			set
			{
				_Host = value;
			}
		}

		public int Port
		{
			get
			{
				return _Port;
			}
			set 
			{
				_Port = value;
			}
		}

		public string UID
		{
			get
			{
				return _UID;
			}
			set
			{
				_UID = value;
			}
		}

		public string PWD
		{
			get
			{
				return _PWD;
			}
			set 
			{
				_PWD = value;
			}
		}

		/// <summary>
		/// Strings are compared with string.Equals, which is case-sensitive, so "LocalHost" and
		/// "localhost" differ; a null field matches only another null field.
		/// </summary>
		public override bool Equals(object obj)
		{
			// Two connection parameter sets are considered equal if they specify the same host, port, user and password.

			if (obj == null)
			{
				return false;
			}

			// Ensure that the specified object has the exact same type: this means we can't call Equals with a base class object
			// of a subclass instance.
			if (!(obj.GetType() == GetType()))
			{
				return false;
			}

			ETSConnectionParameters objAsCS = obj as ETSConnectionParameters;
			if (objAsCS == null)
			{
				return false;
			}

			if (!(_Host == null && objAsCS._Host == null))
			{
				if (_Host == null || !_Host.Equals(objAsCS._Host))
				{
					return false;
				}
			}
			if (!(_Port == objAsCS._Port))
			{
				return false;
			}
			if (!(_UID == null && objAsCS._UID == null))
			{
				if (_UID == null || !_UID.Equals(objAsCS._UID))
				{
					return false;
				}
			}
			if (!(_PWD == null && objAsCS._PWD == null))
			{
				if (_PWD == null || !_PWD.Equals(objAsCS._PWD))
				{
					return false;
				}
			}

			return true;
		}
	}
}
