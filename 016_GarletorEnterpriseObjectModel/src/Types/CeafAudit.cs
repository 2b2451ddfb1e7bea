using System;
using System.Globalization;
using System.Xml;
using BelroTec.Security;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel.Types
{
	/// <summary>
	/// Represents an auditing event.
	/// </summary>
	internal class CeafAudit : CeafPropertyBase, ICeafAudit
	{
		private const string AUDIT_ACTION_CREATED = "created";
		private const string AUDIT_ACTION_MODIFIED = "modified";
		private const string AUDIT_ACTION_DELETED = "deleted";
		private const string AUDIT_ACTION_WARNING = "warning";
		private const string AUDIT_ACTION_ERROR = "error";

		// Properties
		private string _action;
		private Guid _userId;
		private DateTime _created;
		private string _message;

		/// <summary>
		/// Initializes a new instance of the <see cref="CeafAudit"/> class.
		/// </summary>
		internal CeafAudit()
			: base(typeof(CeafAudit))
		{
			// Every audit gets a distinct generated name, so several audits on one object never
			// share a defName.
			Name = string.Concat("Audit", Guid.NewGuid());
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CeafAudit"/> class.
		/// </summary>
		private CeafAudit(string action, string message)
			: this()
		{
			#region Argument Validation
			if (action == null)
				throw new ArgumentNullException("action");

			if (message == null)
				throw new ArgumentNullException("message");
			#endregion

			_action = action;
			_message = message;
			// The creation time is local time, and WriteXml converts it to UTC when writing.
			_created = DateTime.Now;
			IsNew = true;
			// The user is the current principal's identity at creation, so audits made through the
			// factories always belong to the caller.
			_userId = GarletorPrincipal.CurrentIdentity.Guid;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CeafAudit"/> class.
		/// </summary>
		/// <param name="created">The time that the auditing event occured.</param>
		/// <param name="action">Specifies what the reason is for the auditing event.</param>
		/// <param name="userId">Theunique identifier of the user that created the audit event.</param>
		/// <param name="message">Optional detailed information about the auditing event.</param>
		internal CeafAudit(DateTime created, string action, Guid userId, string message)
			: this()
		{
			#region Argument Validation
			if (action == null)
				throw new ArgumentNullException("action");

			// Unlike the factory path, this constructor accepts a null message but rejects an
			// empty user id.
			if (userId.Equals(Guid.Empty))
				throw new ArgumentOutOfRangeException("userId");
			#endregion

			_created = created;
			_action = action;
			_userId = userId;
			_message = message;
		}

		#region ICeafAudit Members

		/// <summary>
		/// Gets the reason for this auditing event.
		/// </summary>
		/// <value>One of the following dependent upon the event realised:
		/// <list type="">
		///		<item value="">Created</item>
		///		<item value="">Modified</item>
		///		<item value="">Deleted</item>
		///		<item value="">Warning</item>
		///		<item value="">Error</item>
		/// </list>
		/// </value>
		public string Action
		{
			get { return _action; }
			internal set { _action = value; }
		}

		/// <summary>
		/// Gets the unique identifier of the user that created this audit event.
		/// </summary>
		public Guid UserId
		{
			get { return _userId; }
			internal set { _userId = value; }
		}

		/// <summary>
		/// The time that the auditing event occured.
		/// </summary>
		public DateTime Created
		{
			get { return _created; }
			internal set { _created = value; }
		}

		/// <summary>
		/// Optional detailed information about the auditing event.
		/// </summary>
		public string Message
		{
			get { return _message; }
			internal set { _message = value; }
		}
		#endregion

		#region Factory Methods
		/// <summary>
		/// Creates a new audit event named "<c>Created</c>".  This would be used for the auditing of some key creation event.
		/// </summary>
		/// <param name="message">An optionl message regarding this audit event.</param>
		public static CeafAudit CreatedAudit(string message)
		{
			return new CeafAudit(AUDIT_ACTION_CREATED, message);
		}

		/// <summary>
		/// Creates a new audit event named "<c>Modified</c>".  This would be used for the auditing of some key modification event.
		/// </summary>
		/// <param name="message">An optionl message regarding this audit event.</param>
		public static CeafAudit ModifiedAudit(string message)
		{
			return new CeafAudit(AUDIT_ACTION_MODIFIED, message);
		}

		/// <summary>
		/// Creates a new audit event named "<c>Deleted</c>".  This would be used for the auditing of some key deleteion event.
		/// </summary>
		/// <param name="message">An optionl message regarding this audit event.</param>
		public static CeafAudit DeletedAudit(string message)
		{
			return new CeafAudit(AUDIT_ACTION_DELETED, message);
		}

		/// <summary>
		/// Creates a new audit event named "<c>Warning</c>".  This would be used for the auditing of some key warning event.
		/// </summary>
		/// <param name="message">An optionl message regarding this audit event.</param>
		public static CeafAudit WarningAudit(string message)
		{
			return new CeafAudit(AUDIT_ACTION_WARNING, message);
		}

		/// <summary>
		/// Creates a new audit event named "<c>Error</c>".  This would be used for the auditing of some key error event.
		/// </summary>
		/// <param name="message">An optionl message regarding this audit event.</param>
		public static CeafAudit ErrorAudit(string message)
		{
			return new CeafAudit(AUDIT_ACTION_ERROR, message);
		}

		/// <summary>
		/// Creates a new audit event named "<c>Error</c>".  This would be used for the auditing of some key error event.
		/// </summary>
		/// <param name="exception">The exception that triggered the need for this audit event.</param>
		public static CeafAudit ErrorAudit(Exception exception)
		{
			#region Argument Validaiton
			if (exception == null)
				throw new ArgumentNullException("exception");
			#endregion

			return new CeafAudit(AUDIT_ACTION_ERROR, exception.Message);
		}
		#endregion Factory Methods

		#region CeafPropertyBase Members

		/// <summary>
		/// Gets the name of the element for the xml serialization.
		/// </summary>
		/// <value>The name of the element.</value>
		public override string ElementName
		{
			get { return "Audit"; }
		}

		/// <summary>
		/// Gets a value indicating whether the value of this property is null(empty)
		/// </summary>
		/// <value><c>true</c> if this instance is value null(empty); otherwise, <c>false</c>.</value>
		public override bool IsNull
		{
			// True only when none of the four fields is set.
			get { return _action == null && _userId.Equals(Guid.Empty) && _created == DateTime.MinValue && _message == null; }
		}

		/// <summary>
		/// Gets the value of the object representation.
		/// </summary>
		/// <value>The object value.</value>
		public override object ObjectValue
		{
			get { return this; }
		}

		/// <summary>
		/// Gets the name of the xml value attribute for the xml serialization.
		/// </summary>
		/// <value>The name of the value attribute.</value>
		public override string ValueAttributeName
		{
			// Audits write their fields as separate attributes, so no single value attribute name
			// applies.
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Reads the XML.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public override void ReadXml(XmlReader reader)
		{
			#region Argument Validation
			if (reader == null)
				throw new ArgumentNullException("reader");
			#endregion Argument Validation

			// If the reader is not on an Audit element in the CEAF namespace, every field keeps
			// its previous value.
			if (reader.IsStartElement("Audit", "http://schemas.garletor.com/2008/CeafData"))
			{
				// Read audit date
				_created = DateTime.Parse(reader.GetAttribute("date"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);

				// Read audit action
				_action = reader.GetAttribute("action");

				// Read user unique identifier
				_userId = new Guid(reader.GetAttribute("userId"));

				// Read message
				_message = reader.GetAttribute("message");
			}
		}

		/// <summary>
		/// Writes the XML.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public override void WriteXml(XmlWriter writer)
		{
			WriteXml(writer, CeafSerializationOptions.WriteOriginalTimestamp | CeafSerializationOptions.WriteItemOrdering | CeafSerializationOptions.WriteReadOnlyMetadata);
		}

		/// <summary>
		/// Writes the XML.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public override void WriteXml(XmlWriter writer, CeafSerializationOptions options)
		{
			// Don't serialize if this is not a new Audit event and our options are set to 'include only new audit events'
			if ((options & CeafSerializationOptions.WriteNewAuditOnly) == CeafSerializationOptions.WriteNewAuditOnly && !IsNew)
				return;

			// This override does not call the base WriteXml, so no defName, timestamp or order
			// attribute is written for audits.
			writer.WriteStartElement("Audit", "http://schemas.garletor.com/2008/CeafData");
			writer.WriteAttributeString("action", Action);

			// The message attribute is omitted when null, so ReadXml reads it back as null rather
			// than an empty string.
			if (Message != null)
				writer.WriteAttributeString("message", Message);

			if (IsNew)
				writer.WriteAttributeString("new", "1");

			// The Guid is written in upper case, for example
			// "0F8FAD5B-D9CB-469F-A165-70867728950E"; the Guid constructor parses either case.
			writer.WriteAttributeString("userId", UserId.ToString().ToUpper(CultureInfo.InvariantCulture));
			// The "s" format writes a sortable stamp with no zone marker, for example
			// "2010-03-01T14:05:09", so the UTC meaning is implied rather than stored.
			writer.WriteAttributeString("date", Created.ToUniversalTime().ToString("s", CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		#endregion CeafPropertyBase Members
	}
}
