/*
 * Internal string constants that name the elements, attributes and fixed values of the platform
 * message XML, grouped in that order. Because they are const, each value is copied into the code
 * that reads it at compile time. Element names are capitalized, while attribute and value names
 * start in lower case.
 */
namespace Garletor.Enterprise.Api.DataContract.Platform
{
	internal static class MessageXsd
	{
		// Elements 
		public const string ElementActivitySet = "ActivitySet";
		/// <summary>
		/// Shares the value "Callback" with ElementCallback, so both constants name the same
		/// element.
		/// </summary>
		public const string ElementCallbackActivity = "Callback";
		public const string ElementBusinessActivity = "Business";
		public const string ElementFileActivity = "FileActivity";
		public const string ElementActivity = "Activity";
		public const string ElementActivityType = "ActivityType";
		public const string ElementInstallActivity = "Install";
		public const string ElementExecutionActivity = "Execution";
		public const string ElementSystemActivity = "System";
		public const string ElementStatus = "Status";
		public const string ElementReport = "Report";
		public const string ElementActivator = "Activator";
		public const string ElementActivators = "Activators";
		public const string ElementBase64 = "Base64";
		public const string ElementCallback = "Callback";
		public const string ElementDirectory = "Directory";
		public const string ElementEncoded = "Encoded";
		public const string ElementFileTransfer = "FileTransfer";
		public const string ElementInput = "Input";
		public const string ElementBusinessTicket = "BusinessTicket";
		public const string ElementOrignalMessage = "OrignalMessage";
		public const string ElementOutput = "Output";
		public const string ElementPayloadItem = "PayloadItem";
		public const string ElementReports = "Reports";
		public const string ElementReportItem = "ReportItem";
		public const string ElementReportItems = "ReportItems";
		public const string ElementSchedulingActivity = "Scheduling";
		public const string ElementSource = "Source";
		/// <summary>
		/// The source and target directory elements use the short forms SourceDir and TargetDir
		/// rather than their member names.
		/// </summary>
		public const string ElementSourceDirectory = "SourceDir";
		public const string ElementSourceStream = "SourceStream";
		public const string ElementOperations = "Operations";
		public const string ElementStoreOperation = "StoreOperation";
		public const string ElementStream = "Stream";
		public const string ElementTarget = "Target";
		public const string ElementTargetDirectory = "TargetDir";
		public const string ElementTargetStream = "TargetStream";
		/// <summary>
		/// Parameter and Parameters pair a singular name with its plural, like Report and Reports
		/// or Activator and Activators.
		/// </summary>
		public const string ElementParameter = "Parameter";
		public const string ElementParameters = "Parameters";
		public const string ElementValue = "Value";

		// Attributes
		public const string AttributeAccount = "account";
		public const string AttributeAction = "action";
		public const string AttributeBind = "bind";
		public const string AttributeBuffersize = "buffersize";
		/// <summary>
		/// Shares the value "callback" with AttributeCallback, so either constant names the same
		/// attribute.
		/// </summary>
		public const string AttributeCallbackUri = "callback";
		public const string AttributeCompressed = "compressed";
		public const string AttributeCount = "count";
		/// <summary>
		/// XML attribute names are case-sensitive, so createdOn, isFault, objectGuid, relatesTo,
		/// reportGuid, serviceUrl, serviceType, submitAfter, uniqueId and isArray must keep their
		/// exact mixed capitalization.
		/// </summary>
		public const string AttributeCreatedOn = "createdOn";
		public const string AttributeDescription = "description";
		/// <summary>
		/// The value is "display", which is shorter than the member name.
		/// </summary>
		public const string AttributeDisplayName = "display";
		public const string AttributeGuarantee = "guarantee";
		public const string AttributeInstance = "instance";
		public const string AttributeIsFault = "isFault";
		public const string AttributeKey = "key";
		/// <summary>
		/// The minor and major version attributes use the abbreviated names minVer and majVer, and
		/// AttributeVersion is a separate "version" attribute.
		/// </summary>
		public const string AttributeMinorVersion = "minVer";
		public const string AttributeMajorVersion = "majVer";
		public const string AttributeMode = "mode";
		public const string AttributeName = "name";
		public const string AttributeObjectGuid = "objectGuid";
		public const string AttributeOptions = "options";
		public const string AttributePassword = "password";
		public const string AttributePriority = "priority";
		public const string AttributeRelatesTo = "relatesTo";
		public const string AttributeReportGuid = "reportGuid";
		public const string AttributeRights = "rights";
		public const string AttributeSecurity = "security";
		public const string AttributeServiceUrl = "serviceUrl";
		public const string AttributeServiceType = "serviceType";
		public const string AttributeShare = "share";
		public const string AttributeSize = "size";
		public const string AttributeSubmitAfter = "submitAfter";
		public const string AttributeSuccess = "success";
		public const string AttributeType = "type";
		public const string AttributeUniqueId = "uniqueId";
		public const string AttributeUri = "uri";
		public const string AttributeVersion = "version";
		public const string AttributeIsArray = "isArray";
		public const string AttributeHandler = "handler";
		public const string AttributeCallback = "callback";
		public const string AttributeFault = "fault";

		// Values
		public const string ValueException = "exception";
		/// <summary>
		/// Each outer name has an inner counterpart: message and innerMessage, source and
		/// innerSource, stack and innerStack, and exception and innerException.
		/// </summary>
		public const string ValueMessage = "message";
		public const string ValueSource = "source";
		public const string ValueStack = "stack";
		public const string ValueInnerException = "innerException";
		public const string ValueInnerMessage = "innerMessage";
		public const string ValueInnerSource = "innerSource";
		public const string ValueInnerStack = "innerStack";
	}
}
