/*
 * Holds one unit of work as a set of handler names, scheduling values, parameters, task
 * activators, status reports and optional query, data and resource-token payloads, and turns it
 * into XML and back. WriteXml emits an Activity element whose attributes carry the scalar fields
 * and whose children come from each payload's own WriteXml. ReadXml walks that element and
 * rebuilds each part by delegating to the part's own reader. Parameters, StatusReports and
 * TaskActivators are created on first access, so simply reading one of them causes it to be
 * written later. The exception helpers and the typed accessors all store and read their values
 * through Parameters.
 */
using System;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Globalization;
using BelroTec.Utilities;
using BelroTec.Security;
using static Garletor.Enterprise.Api.Factories.CeafManagers;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Platform;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Api.DataContract.Platform
{

	/// <summary>
	/// IsAny set to true, together with ActivitySchema returning null, makes XmlSerializer treat
	/// this type as open content instead of asking for a schema.
	/// </summary>
	[XmlSchemaProviderAttribute("ActivitySchema", IsAny=true)]
    public class Activity : IEnumerable<TaskActivator>, IActivity, IXmlSerializable 
	{
		/// <summary>
		/// Parameter keys used by SetException and the exception properties, so error details are
		/// serialized inside the Parameters element rather than as attributes.
		/// </summary>
		public const string ParameterIsError = "isError";

		public const string ParameterExMessage = "executionExMessage";

		public const string ParameterExSource = "executionExSource";

		public const string ParameterExStack = "executionExStack";

		public const string ParameterExType = "executionExType";

		private string _defaultHandler;
		private string _callbackHandler;
		private string _faultHandler;
		/// <summary>
		/// WriteXml throws if this is Guid.Empty.
		/// </summary>
		private Guid _uniqueId;
		private IParameters _parameters;
		private TaskActivators _activators;
		private IStatusCollection _statusCollection; 
		private bool _guarantee;
		private ICeafQuery _query;
		private ICeafObjectCollection _objectCollection;
		private GarletorResourceToken _resourceToken;
		/// <summary>
		/// Nullable so WriteXml can leave the serviceType attribute out, but CallbackServiceType's
		/// getter reads .Value and throws InvalidOperationException while this is unset.
		/// </summary>
		private GARLETORServiceType? _garletorServiceType;
		/// <summary>
		/// Same pattern as the service type: relatesTo is written only when set, and the RelatesTo
		/// getter throws InvalidOperationException while it is null.
		/// </summary>
		private Guid? _relatesTo;
		private int _priority;
		private DateTime _submitAfter;
		private bool _bindToExecutionService;

		/// <summary>
		/// Initializes a new instance of the <see cref="Activity"/> class.
		/// </summary>
		public Activity() : this(null) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Activity"/> class.
		/// </summary>
		/// <param name="defaultHandler">The default handler.</param>
		public Activity(string defaultHandler)
			: this(Guid.NewGuid(), defaultHandler) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Activity"/> class.
		/// </summary>
		/// <param name="activityId">The activity Id.</param>
		/// <param name="defaultHandler">The default handler.</param>
		public Activity(Guid activityId, string defaultHandler) {
			// A null handler leaves _defaultHandler null, and WriteXml then fails until
			// DefaultHandler is assigned.
			_uniqueId = activityId;
			if (defaultHandler != null) {
				_defaultHandler = defaultHandler;
			}
			// Defaults to local time at construction. WriteXml keeps the UTC offset, so the
			// instant survives a round trip.
			_submitAfter = DateTime.Now;
		}

		/// <summary>
		/// Activities the schema.
		/// </summary>
		/// <param name="xs">The XS.</param>
		/// <returns></returns>
		public static XmlQualifiedName ActivitySchema(XmlSchemaSet xs) {
			// Returning null is valid here only because the attribute declares IsAny.
			return null;
		}

		/// <summary>
		/// Gets/Sets activity identifier.
		/// </summary>
		/// <value>The unique id.</value>
		public Guid UniqueId {
			get {
				return _uniqueId;
			}
			set {
				_uniqueId = value;
			}
		}

		public string DefaultHandler {
			get {
				return _defaultHandler;
			}
			set {
				_defaultHandler = value;
			}
		}

		public string CallbackHandler {
			get {
				return _callbackHandler;
			}
			set {
				_callbackHandler = value;
			}
		}

		public string FaultHandler {
			get {
				return _faultHandler;
			}
			set {
				_faultHandler = value;
			}
		}

		public bool CallbackGuarantee {
			get {
				return _guarantee;
			}
			set {
				_guarantee = value;
			}
		}

		public Guid RelatesTo {
			get {
				return _relatesTo.Value;
			}
			set {
				_relatesTo = value;
			}
		}

		public GARLETORServiceType CallbackServiceType {
			get {
				return _garletorServiceType.Value;
			}
			set {
				_garletorServiceType = value;
			}
		}

		/// <summary>
		/// Indicates if execution phase should bind execution to the same service archtype
		/// as was used for initial request.
		/// </summary>
		public bool BindToExecutionService {
			get {
				return _bindToExecutionService;
			}
			set {
				_bindToExecutionService = value;
			}
		}

		public int Priority {
			get {
				return _priority;
			}
			set {
				_priority = value;
			}
		}

		/// <summary>
		/// activator wont attempt to controll execution until after this datetime
		/// </summary>
		public DateTime SubmitAfter {
			get {
				return _submitAfter;
			}
			set {
				_submitAfter = value;
			}
		}

		/// <summary>
		/// Created lazily, and WriteXml writes it whenever it is non-null, so calling this getter
		/// once (including through IsError or any Get/Set accessor) makes an empty Parameters
		/// element appear in the output.
		/// </summary>
		public IParameters Parameters {
			get {
				if (_parameters == null) {
					_parameters = new Parameters();
				}
				return _parameters;
			}
			set {
				_parameters =  value;
			}
		}

		/// <summary>
		/// Lazily created like Parameters, and written by WriteXml whenever it exists, even when
		/// empty.
		/// </summary>
		public IStatusCollection StatusReports {
			get {
				if (_statusCollection == null) {
					_statusCollection = new StatusCollection();
				}
				return _statusCollection;
			}
			set {
				_statusCollection =  value;
			}
		}

		/// <summary>
		/// Lazily created. Unlike Parameters and StatusReports, WriteXml skips it when it holds no
		/// items.
		/// </summary>
		public TaskActivators TaskActivators {
			get {
				if (_activators == null) {
					_activators = new TaskActivators(5);
				}
				return _activators;
			}
			set {
				_activators =  value;
			}
		}

		/// <summary>
		/// A null argument is ignored, so the current collection is kept rather than cleared.
		/// </summary>
		public void SetActivators(TaskActivators activators) {
			if (activators != null) {
				this.TaskActivators = activators;
			}
		}
		
		/// <summary>
		/// Rejects null before forcing the collection to exist.
		/// </summary>
		public void AddTaskActivator(TaskActivator item) {
			if (item == null) {
				throw new ArgumentNullException("item");
			}
			this.TaskActivators.Add(item);
		}
		
		/// <summary>
		/// Decides whether WriteXml emits the Context child.
		/// </summary>
		public bool HasResourceToken {
			get {
				return _resourceToken != null;
			}
		}
		
		public GarletorResourceToken GarletorResourceToken {
			get {
				return _resourceToken;
			}
			set {
				_resourceToken =  value;
			}
		}

		public ICeafObjectCollection ObjectCollection {
			get {
				return _objectCollection;
			}
			set {
				_objectCollection =  value;
			}
		}

		public ICeafQuery Query {
			get {
				return _query;
			}
			set {
				_query =  value;
			}
		}

		public XmlSchema GetSchema() {
			return null;
		}
		
		/// <summary>
		/// Expects the reader to be on the Activity element or the whitespace before it. The
		/// do-while checks the current node before the first Read, so the Activity element's own
		/// attributes are handled.
		/// </summary>
		public virtual void ReadXml(XmlReader reader) {
			if (reader == null) {
				throw new ArgumentNullException("reader");
			}
			XmlReader outer = reader;
			outer.MoveToContent();
			// A subtree reader keeps the loop from running past the end of the Activity element.
			// Each child is handed its own nested subtree for the same reason.
			reader = outer.ReadSubtree();
			do {
				if (reader.IsStartElement("Activity")) {
					// uniqueId, submitAfter and priority are required. A missing attribute passes
					// null to the Guid, DateTime.Parse or Int32.Parse call and throws, while the
					// other attributes are optional.
					this._uniqueId = new Guid(reader.GetAttribute("uniqueId"));
					this._defaultHandler = reader.GetAttribute("handler");
					this._callbackHandler = reader.GetAttribute("callback");
					this._faultHandler = reader.GetAttribute("fault");
					var tmp = reader.GetAttribute("guarantee");
					if (tmp != null) {
						this._guarantee = Boolean.Parse(tmp);
					}
					tmp = reader.GetAttribute("relatesTo");
					if (tmp != null) {
						this._relatesTo = new Guid(tmp);
					}
					tmp = reader.GetAttribute("serviceType");
					if (tmp != null) {
						// Case-insensitive parse, so the name written by WriteXml and variants
						// that differ only in case are both accepted. An unknown name throws
						// ArgumentException.
						this._garletorServiceType = (GARLETORServiceType)Enum.Parse(typeof(GARLETORServiceType), tmp, true);
					}
					// optional for backward compat
					tmp = reader.GetAttribute("bind");
					if (tmp != null) {
						this._bindToExecutionService = Boolean.Parse(tmp);
					}
					
					// Invariant culture matches the fixed format used by WriteXml.
					this._submitAfter = DateTime.Parse(reader.GetAttribute("submitAfter"), CultureInfo.InvariantCulture);
					this._priority = Int32.Parse(reader.GetAttribute("priority"), CultureInfo.InvariantCulture);
				}
				else if (reader.IsStartElement("Parameters")) {
					this.Parameters.ReadXml(reader.ReadSubtree());
				}
				else if (reader.IsStartElement("Activator")) {
					// Appends to any activators already present rather than replacing them, so
					// reading into a reused instance accumulates entries.
					this.TaskActivators.Add(new TaskActivator(reader.ReadSubtree()));
				}
				else if (reader.IsStartElement("Status")) {
					this.StatusReports.ReadXml(reader.ReadSubtree());
				}
				else if (reader.IsStartElement("Context")) {
					// The Context element maps to the resource token, matching what
					// GarletorResourceToken.WriteXml produces in WriteXml.
					this._resourceToken = new GarletorResourceToken();
					this._resourceToken.ReadXml(reader.ReadSubtree());
				}
				else if (reader.IsStartElement("Query", "http://schemas.garletor.com/2008/CeafQuery")) {
					this._query = QueryManager.CreateQuery();
					this._query.ReadXml(reader.ReadSubtree());
				}
				else if (reader.IsStartElement("Data", "http://schemas.garletor.com/2008/CeafData")) {
                    _objectCollection = ObjectModelManager.CreateCeafObjectCollection();
					((IXmlSerializable) _objectCollection).ReadXml(reader.ReadSubtree());
				}
			} while (reader.Read());
			// After the subtree is closed, outer.Read moves the caller's reader past the Activity
			// element so the next sibling can be read.
			reader.Close();
			outer.Read();
		}

		public virtual void WriteXml(XmlWriter writer) {
			if (writer == null) {
				throw new ArgumentNullException("writer");
			}
			// The start element is written before validation, so a throw below leaves the writer
			// with an unclosed Activity element.
			writer.WriteStartElement("Activity");
			if (_uniqueId == Guid.Empty) {
				throw new InvalidOperationException("Activity uniqueId cannot be null.");
			}
			writer.WriteAttributeString("uniqueId", _uniqueId.ToString());
			
			if (_defaultHandler == null) {
				throw new InvalidOperationException("Activity name cannot be null.");
			}
			writer.WriteAttributeString("handler", _defaultHandler);
			
			if (_callbackHandler != null) {
				writer.WriteAttributeString("callback", _callbackHandler);
			}
			
			if (_faultHandler != null) {
				writer.WriteAttributeString("fault", _faultHandler);
			}
			
			// guarantee and bind are always written, even when false. ReadXml treats both as
			// optional so older XML without them still loads.
			writer.WriteStartAttribute("guarantee");
			writer.WriteValue(_guarantee);			
			writer.WriteEndAttribute();			
			
			if (_relatesTo.HasValue) {
				// Because HasValue is true, the nullable's ToString gives the plain Guid text that
				// ReadXml parses back.
				writer.WriteAttributeString("relatesTo", _relatesTo.ToString());
			}
			
			writer.WriteStartAttribute("bind");
			writer.WriteValue(_bindToExecutionService);			
			writer.WriteEndAttribute();			

			writer.WriteStartAttribute("submitAfter");
			// The format keeps milliseconds and the offset, for example a local time at +02:00
			// ends in ".123+02:00". Sub-millisecond ticks are dropped on the round trip.
			writer.WriteValue(_submitAfter.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture));
			writer.WriteEndAttribute();			
			
			writer.WriteStartAttribute("priority");
			writer.WriteValue(_priority);
			writer.WriteEndAttribute();
			
			if (_garletorServiceType.HasValue) {
				writer.WriteAttributeString("serviceType", _garletorServiceType.Value.ToString());
			}

			// Children go out in the order status, parameters, activators, context, query, data.
			// ReadXml dispatches by name, so this order is not required when reading.
			if (_statusCollection != null) {
				_statusCollection.WriteXml(writer);
			}

			if (_parameters != null) {
				_parameters.WriteXml(writer);
			}

			if (_activators != null && _activators.Count > 0) {
				_activators.WriteXml(writer);
			}

			if (_resourceToken != null) {
				_resourceToken.WriteXml(writer);
			}

			if (_query != null) {
				_query.WriteXml(writer);
			}

			if (_objectCollection != null) {
				((IXmlSerializable) _objectCollection).WriteXml(writer);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Yields the activators from the collection's Values. Enumerating an instance that has
		/// none creates an empty collection.
		/// </summary>
		public IEnumerator<TaskActivator> GetEnumerator() {
			foreach (TaskActivator item in this.TaskActivators.Values) {
				yield return item;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return (this as IEnumerable<TaskActivator>).GetEnumerator();
		}

		#region Useful for converting to/from strings/xml
		public string ToXml() {
			return XmlUtil.Serialize<Activity>(this);
		}

		/// <summary>
		/// ToString returns the same XML text as ToXml.
		/// </summary>
		public override string ToString() {
			return ToXml();
		}
		#endregion

		#region Exception helper methods
		/// <summary>
		/// A null exception leaves Parameters untouched. Otherwise five entries are written,
		/// overwriting any earlier error details under the same keys.
		/// </summary>
		public void SetException(Exception ex) {
			if (ex != null) {
				this.Parameters.SetValue(Activity.ParameterIsError, true);
				this.Parameters.SetValue(Activity.ParameterExMessage, ex.Message);
				this.Parameters.SetValue(Activity.ParameterExSource, ex.Source);
				this.Parameters.SetValue(Activity.ParameterExStack, ex.StackTrace);
				this.Parameters.SetValue(Activity.ParameterExType, ex.GetType().FullName);
			}
		}

		/// <summary>
		/// When no error was recorded, the result depends on what Parameters.GetBoolean returns for
		/// a missing key.
		/// </summary>
		public bool IsError {
			get {
				return this.Parameters.GetBoolean(Activity.ParameterIsError);
			}
			set {
				this.Parameters.SetValue(Activity.ParameterIsError, value);
			}
		}

		public string ExceptionMessage {
			get {
				return this.Parameters.GetString(Activity.ParameterExMessage);
			}
		}

		public string ExceptionSource {
			get {
				return this.Parameters.GetString(Activity.ParameterExSource);
			}
		}

		public string ExceptionStack {
			get {
				return this.Parameters.GetString(Activity.ParameterExStack);
			}
		}
		#endregion

		#region Parameter accessors
		/// <summary>
		/// These accessors exist so callers can treat the activity itself as the parameter bag.
		/// Each one forwards to the lazily created Parameters.
		/// </summary>
		public bool GetBoolean(string name) {
			return this.Parameters.GetBoolean(name);
		}

		public DateTime GetDateTime(string name) {
			return this.Parameters.GetDateTime(name);
		}

		public double GetDouble(string name) {
			return this.Parameters.GetDouble(name);
		}

		public Guid GetGuid(string name) {
			return this.Parameters.GetGuid(name);
		}

		public int GetInt32(string name) {
			return this.Parameters.GetInt32(name);
		}

		public long GetInt64(string name) {
			return this.Parameters.GetInt64(name);
		}

		public string GetString(string name) {
			return this.Parameters.GetString(name);
		}

		public GarletorObjectToken GetObjectToken(string name) {
			return this.Parameters.GetObjectToken(name);
		}

		public T GetValue<T>(string name) {
			return this.Parameters.GetValue<T>(name);
		}

		public T GetObject<T>(string name) {
			return this.Parameters.GetObject<T>(name);
		}

		public bool[] GetBooleanArray(string name) {
			return this.Parameters.GetBooleanArray(name);
		}

		public DateTime[] GetDateTimeArray(string name) {
			return this.Parameters.GetDateTimeArray(name);
		}

		public double[] GetDoubleArray(string name) {
			return this.Parameters.GetDoubleArray(name);
		}

		public Guid[] GetGuidArray(string name) {
			return this.Parameters.GetGuidArray(name);
		}

		public int[] GetInt32Array(string name) {
			return this.Parameters.GetInt32Array(name);
		}

		public long[] GetInt64Array(string name) {
			return this.Parameters.GetInt64Array(name);
		}

		public string[] GetStringArray(string name) {
			return this.Parameters.GetStringArray(name);
		}

		public GarletorObjectToken[] GetObjectTokenArray(string name) {
			return this.Parameters.GetObjectTokenArray(name);
		}

		public T[] GetObjectArray<T>(string name) {
			return this.Parameters.GetObjectArray<T>(name);
		}

		public T[] GetArray<T>(string name) {
			return this.Parameters.GetArray<T>(name);
		}

		public void SetValue(string name, bool value) {
			this.Parameters.SetValue(name,value);
		}

		public void SetValue(string name, bool[] value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, long value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, long[] value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, double value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, double[] value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, DateTime value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, DateTime[] value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, string value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, string[] value) {
			this.Parameters.SetValue(name, value);
		}

		/// <summary>
		/// The non-generic overloads above and below are chosen for their exact types. This generic
		/// pair receives any other value or array type.
		/// </summary>
		public void SetValue<T>(string name, T value) {
			this.Parameters.SetValue<T>(name, value);
		}

		public void SetValue<T>(string name, T[] value) {
			this.Parameters.SetValue<T>(name, value);
		}

		public void SetValue(string name, Guid value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, Guid[] value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, int value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, int[] value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, GarletorObjectToken value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, GarletorResourceToken[] value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, GarletorObjectToken[] value) {
			this.Parameters.SetValue(name, value);
		}

		public void SetValue(string name, GarletorResourceToken value) {
			this.Parameters.SetValue(name, value);
		}

		/// <summary>
		/// Stores a prebuilt parameter as-is instead of constructing one from a name and value.
		/// </summary>
		public void SetValue(IParameter parameter) {
			this.Parameters.SetValue(parameter);
		}
			#endregion
	}
}
