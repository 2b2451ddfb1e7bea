using System.Runtime.Serialization;

namespace Garletor.LanguagePlatform.ETSConnector
{
	/// <summary>
	/// This is thrown when a fatal connection error occured. Connection errors occur when the connector
	/// is not able to issue a request to or receive a response from a server. This is also thrown when
	/// the requested operation is not supported by the currently configured ETS versions; that is, when
	/// we haven't been able to match server capabilities against a pre-defined ETS service contract description.
	/// </summary>
	[System.Serializable()]
	public class ETSConnectionException : System.Exception
	{
		/// <summary>
		/// Custom Exception constructor.
		/// </summary>
		/// <remarks>Needs to be included for Serialization</remarks>
		public ETSConnectionException()
			: base()
		{

		}

		/// <summary>
		/// Custom Exception constructor.
		/// </summary>
		/// <remarks>Needs to be included for Serialization</remarks>
		/// <param name="message">The string message</param>
		public ETSConnectionException(string message)
			: base (message)
		{

		}

		/// <summary>
		/// Custom Exception constructor.
		/// </summary>
		/// <remarks>Needs to be included for Serialization</remarks>
		/// <param name="message">The string message</param>
		/// <param name="inner">The InnerException</param>
		public ETSConnectionException(string message, System.Exception inner)
			: base(message, inner)
		{

		}

		/// <summary>
		/// Custom Exception constructor.
		/// </summary>
		/// <remarks>Needs to be included for Serialization</remarks>
		/// <param name="info">The SerializationInfo object</param>
		/// <param name="context">The StreamingContext object</param>
		protected ETSConnectionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{

		}
	}
}
