using System;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Platform;
using BelroTec.Utilities;
using System.Xml.Schema;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
    /// <summary>
    /// Activator implementing <see cref="IXmlSerializable"/> and <see cref="IKeyedItem{TKey}" />
    /// </summary>
    public class TaskActivator : IXmlSerializable, IKeyedItem<Guid>, ITaskActivator
    {
        private Guid _uniqueId;
        private string _assemblyQualifiedName;
        private Parameters _parameters;
        private BusinessTicket _businessTicket;
        private bool? _success;
        private Type _taskType;

        #region Constructors

        /// <summary>
        /// Default constructor for deserialization.
        /// Used as factory for both task execution and return status
        /// </summary>
        public TaskActivator()
        {
            // The ticket is pre-allocated, so HasBusinessTicket is true for every constructed
            // activator. UniqueId stays Guid.Empty until read or set, and WriteXml rejects that.
            _businessTicket = new BusinessTicket();
        }

        /// <summary>
        /// Constructor taking assemblyQualifiedName
        /// </summary>
        /// <param name="assemblyQualifiedName"></param>
        internal TaskActivator( string assemblyQualifiedName )
        {
            // Every activator built from a type name gets a fresh id.
            _uniqueId = Guid.NewGuid();
            _assemblyQualifiedName = assemblyQualifiedName;
            _businessTicket = new BusinessTicket();
        }

        /// <summary>
        /// Constructor taking a type
        /// </summary>
        /// <param name="type"></param>
        internal TaskActivator( Type type )
            : this( type.AssemblyQualifiedName )
        {
        }

        #endregion

        #region Factory Methods
 

        /// <summary>
        /// Factory method to create a task activator from a type
        /// </summary>
        public static TaskActivator Create<T>()
            where T : IExecutableTask
        {
            return new TaskActivator( typeof( T ) );
        }

        /// <summary>
        /// Factory method to create a task activator from an instance,
        /// returned independent of the instance they were created from.
        /// </summary>
        public static TaskActivator Create<T>( T taskInstance )
            where T : IExecutableTask
        {
            if( taskInstance == null ) throw new ArgumentNullException( "taskInstance" );

            // Uses typeof(T), not the instance's runtime type. When T is an interface or base
            // type, only its properties are captured and that type is the one later activated.
            var activator = new TaskActivator( typeof( T ) );
            // Captures input properties only. Result properties are left out.
            ReadParameters( typeof( T ), (IExecutableTask)taskInstance, true, false, activator.Parameters );

            return activator;
        }

        /// <summary>
        /// Create parameters from input
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="taskInstance"></param>
        /// <param name="readInput"></param>
        /// <param name="readOutput"></param>
        /// <param name="parameters"></param>
        public static void ReadParameters( Type taskType, IExecutableTask taskInstance, bool readInput, bool readOutput, IParameters parameters )
        {
            if( parameters == null ) throw new ArgumentNullException( "parameters" );
            if( taskType == null ) throw new ArgumentNullException( "taskType" );
            var members = taskType.GetProperties();
            foreach( PropertyInfo pi in members )
            {
                // Exactly one ExecutionResultAttribute, inherited ones included, marks a result
                // property.
                bool isOutput = pi.GetCustomAttributes( typeof( ExecutionResultAttribute ), true ).Length == 1;
                bool isAccessable = false;

                // Result properties need only a getter and are taken when readOutput is set. Any
                // property with both getter and setter is taken when readInput is set. A
                // read-write result property therefore qualifies under either flag.
                if( ( isOutput && readOutput != false && pi.CanRead ) ||
                    ( pi.CanRead && pi.CanWrite && readInput != false ) )
                    isAccessable = true;

                if( isAccessable )
                {
                    object value = pi.GetValue( taskInstance, null );
                    // Null values are skipped, so they neither add nor clear an entry in the
                    // target collection.
                    if( value != null )
                    {
                        // The parameter type is the declared property type, not the runtime type
                        // of the value, so SetFields can assign it back without conversion.
                        Type t = typeof( Parameter<> ).MakeGenericType( pi.PropertyType );
                        // Parameter<T> must expose a public constructor taking a name and a value.
                        IParameter parameter = (IParameter)Activator.CreateInstance( t, new Object[] { pi.Name, value } );
                        parameters.SetValue( parameter );
                    }
                }
            }
        }

        /// <summary>
        /// Creates a return activator from a source.
        /// </summary>
        /// <param name="success">Wether or not the task executed successfully.</param>
        /// <param name="source">The source of the activator.</param>
        /// <returns>A new <see cref="TaskActivator"/> that is either a status or a failure activator.</returns>
        public static TaskActivator CreateStatusActivator( bool success, TaskActivator source )
        {
            if( source == null ) throw new ArgumentNullException( "source" );
            var activator = new TaskActivator();
            // The id is kept so the status can be matched back to the activator it answers.
            activator.UniqueId = source.UniqueId;
            activator.Success = success;

            // A success status carries only id and flag. Without a type name it still serializes,
            // because Success has a value.
            if( !success )
            {
                activator.AssemblyQualifiedName = source.AssemblyQualifiedName;

                // The same Parameters and BusinessTicket instances are attached, not copies, so
                // changes through either activator show in both.
                if( source.HasParameters )
                    activator.Parameters = source.Parameters;

                if( source.HasBusinessTicket )
                    activator.BusinessTicket = source.BusinessTicket;
            }

            return activator;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="reader">XmlReader to read this instance from</param>
        public TaskActivator( XmlReader reader )
        {
            if( reader == null ) throw new ArgumentNullException( "reader" );
            ReadXml( reader );

        }

        #endregion

        #region Properties

        /// <summary>
        /// Unique Id of the Activator
        /// </summary>
        public Guid UniqueId
        {
            get
            {
                return _uniqueId;
            }
            set
            {
                _uniqueId = value;
            }
        }

        /// <summary>
        /// Success flag, will be null for execution activators.
        /// </summary>
        public bool? Success
        {
            get
            {
                return _success;
            }
            internal set
            {
                _success = value;
            }
        }

        /// <summary>
        /// The type being activated. Null if the <see cref="AssemblyQualifiedName"/> hasnt yet be used to activate an instance.
        /// </summary>
        public Type TaskType
        {
            get
            {
                return _taskType;
            }
        }

        /// <summary>
        /// Type being activated
        /// </summary>
        public string AssemblyQualifiedName
        {
            get
            {
                return _assemblyQualifiedName;
            }
            set
            {
                _assemblyQualifiedName = value;
            }
        }

        /// <summary>
        /// Determines if the <see cref="Parameters"/> collection has been allocated.
        /// </summary>
        public bool HasParameters
        {
            get
            {
                // Lets callers test for parameters without the Parameters getter allocating an
                // empty set.
                return !( _parameters == null );
            }
        }

        /// <summary>
        /// Determines if a <see cref="BusinessTicket"/> has been allocated.
        /// </summary>
        public bool HasBusinessTicket
        {
            get
            {
                return !( _businessTicket == null );
            }
        }

        /// <summary>
        /// Business ticket info - will be null for non-business dispatches.
        /// </summary>
        public BusinessTicket BusinessTicket
        {
            get
            {
                // Reading this property allocates a ticket. WriteXml still omits a ticket whose
                // Ticket is null.
                if( _businessTicket == null )
                {
                    _businessTicket = new BusinessTicket();
                }
                return _businessTicket;
            }
            set
            {
                _businessTicket = value;
            }
        }

        /// <summary>
        /// Parameters - will be empty set for non-business dispatches.
        /// </summary>
        public Parameters Parameters
        {
            get
            {
                if( _parameters == null )
                {
                    _parameters = new Parameters();
                }
                return _parameters;
            }
            internal set
            {
                _parameters = value;
            }
        }
        #endregion

        /// <summary>
        /// Activate a task instance, setting values based on <see cref="Parameters"/> and <see cref="BusinessTicket"/>.
        /// </summary>
        /// <returns></returns>
        public IExecutableTask Activate()
        {
            // sanity code
            if( _assemblyQualifiedName == null ) throw new InvalidOperationException( "Could not get activation type." );

            // Resolution failure throws rather than returning null. The resolved type is kept for
            // TaskType.
            _taskType = Type.GetType( _assemblyQualifiedName, true );
            // Checked before construction, so a type that is not a task is never instantiated.
            if( !typeof( IExecutableTask ).IsAssignableFrom( _taskType ) )
                throw new InvalidOperationException( string.Format( CultureInfo.InvariantCulture, "Type {0} does not support the IExecutable interfcae.", _assemblyQualifiedName ) );
            // Needs a public parameterless constructor on the task type.
            object task = Activator.CreateInstance( _taskType );

            if( task == null )
                throw new InvalidOperationException( string.Format( CultureInfo.InvariantCulture, "Null object followin unwrap of {0}", _assemblyQualifiedName ) );
            IExecutableTask executable = task as IExecutableTask;
            if( executable == null )
                throw new InvalidOperationException( string.Format( CultureInfo.InvariantCulture, "Type {0} does not support the IExecutable interfcae.", _assemblyQualifiedName ) );

            // The ticket is assigned before SetFields. A parameter named EncryptedTicket would
            // therefore overwrite it.
            if( _businessTicket != null && _businessTicket.Ticket != null )
            {
                IBusinessTask bt = task as IBusinessTask;
                if( bt != null )
                {
                    bt.EncryptedTicket = _businessTicket.Ticket;
                }
            }
            // Public instance and static properties alike are candidates for assignment.
            var properties = _taskType.GetProperties();
            SetFields( executable, properties );

            return executable;
        }

        private void SetFields( object executableTask, PropertyInfo[] properties )
        {
            if( executableTask == null ) throw new ArgumentNullException( "executableTask" );

            foreach( PropertyInfo pi in properties )
            {
                // Exactly one MandatoryAttribute marks a property that must have a parameter.
                bool isMandatory = pi.GetCustomAttributes( typeof( MandatoryAttribute ), true ).Length == 1;

                // Get-only properties are skipped, since they are results. Write-only properties
                // are still assigned.
                if( !( pi.CanRead && !pi.CanWrite ) ) // wont set destination parameters
                {
                    // The lookup is by property name and case-insensitive, and returns null when
                    // absent.
                    IParameter parameter = this.Parameters[pi.Name];
                    if( parameter == null )
                    {
                        // Skip if not mandatory.
                        if( isMandatory )
                        {
                            throw new InvalidOperationException( string.Format( CultureInfo.InvariantCulture, "Input Parameter not found for mandatory property {0} in Type {1}.", pi.Name, pi.DeclaringType ) );
                        }
                    }

                    // Hack to allow deserialization to non-strongly typed instances.
                    if( parameter != null )
                    {
                        // The stored value is assigned as-is. A parameter whose type does not fit
                        // the property makes reflection throw ArgumentException.
                        pi.SetValue( executableTask, parameter.ParameterValue, null );
                    }
                }
            }
        }

        #region Overrides

        /// <summary>
        /// Overrides default implementation
        /// </summary>
        public override bool Equals( object obj )
        {
            TaskActivator activator = obj as TaskActivator;
            // Identity is the UniqueId alone. Two activators that both still have Guid.Empty
            // compare equal.
            return activator != null && activator.UniqueId == _uniqueId;
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// For implementing interface <see cref="IXmlSerializable"/>, but not used.
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// See <see cref="IXmlSerializable"/>
        /// </summary>
        public void ReadXml( XmlReader reader )
        {
            if( reader == null ) throw new ArgumentNullException( "reader" );
            // Wrapped means positioned on some other element that encloses the Activator. That
            // enclosing element is consumed too.
            bool wrapped = reader.NodeType == XmlNodeType.Element && reader.LocalName != "Activator";
            // An empty wrapper has no content and no end tag, so step past it and keep the
            // defaults.
            if( wrapped && reader.IsEmptyElement )
            {
                reader.Read();
                return;
            }
            // Skips the XML declaration, whitespace and comments before deciding what the first
            // element is.
            reader.MoveToContent();
            do
            {
                if( reader.IsStartElement( "Activator" ) )
                {
                    string uniqueId = reader.GetAttribute( "uniqueId" );
                    // The literal NEWID, in any case, asks for a fresh id instead of a parsed one.
                    if( uniqueId.Equals( "NEWID", StringComparison.OrdinalIgnoreCase ) )
                    {
                        _uniqueId = Guid.NewGuid();
                    }
                    else
                    {
                        _uniqueId = new Guid( uniqueId );
                    }

                    string success = reader.GetAttribute( "success" );
                    if( success != null )
                    {
                        // Boolean.Parse accepts "True" or "False" in any case, matching what
                        // WriteXml writes. Other text throws FormatException.
                        _success = Boolean.Parse( success );
                    }

                    _assemblyQualifiedName = reader.GetAttribute( "type" );
                    // Must come after the success attribute is read. Only a status activator may
                    // omit the type.
                    if( _assemblyQualifiedName == null && !_success.HasValue )
                        throw new InvalidOperationException( "Activator AssemblyQualifiedName cannot be null." );

                    // A self-closing Activator has no children and no end tag, so reading stops
                    // here.
                    if( reader.IsEmptyElement )
                    {
                        reader.Read();
                        break;
                    }
                }
                else if( reader.IsStartElement( "BusinessTicket" ) )
                {
                    // Ticket and Parameters elements are recognised anywhere inside the Activator
                    // and read through their own subtrees.
                    _businessTicket = new BusinessTicket( reader.ReadSubtree() );
                }
                else if( reader.IsStartElement( "Parameters" ) )
                {
                    this.Parameters.ReadXml( reader.ReadSubtree() );
                }
                else if( reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "Activator" )
                {
                    // Consume the end tag so the caller, or the wrapper handling below, starts on
                    // the next node.
                    reader.Read();
                    break;
                }
            }
            while( reader.Read() );
            if( wrapped )
            {
                // Consume the wrapper's end tag, if the reader is on one, to leave the reader
                // after the whole wrapped element.
                reader.MoveToContent();
                if( reader.NodeType == XmlNodeType.EndElement )
                    reader.ReadEndElement();
            }
        }

        /// <summary>
        /// See <see cref="IXmlSerializable"/>
        /// </summary>
        public void WriteXml( XmlWriter writer )
        {
            if( writer == null ) throw new ArgumentNullException( "writer" );

            writer.WriteStartElement( "Activator" );

            // An id of Guid.Empty cannot be written. Set UniqueId, or use a constructor that
            // generates one, before serializing.
            if( _uniqueId == Guid.Empty )
                throw new InvalidOperationException( "Activator GUID cannot be Empty." );

            writer.WriteAttributeString( "uniqueId", _uniqueId.ToString() );

            if( _success.HasValue )
            {
                // bool.ToString gives "True" or "False", which ReadXml parses back.
                writer.WriteAttributeString( "success", _success.Value.ToString() );
            }

            if( _assemblyQualifiedName == null && !_success.HasValue )
                throw new InvalidOperationException( "Activator AssemblyQualifiedName cannot be null." );

            if( _assemblyQualifiedName != null )
            {
                writer.WriteAttributeString( "type", _assemblyQualifiedName );
            }
            // A ticket with no Ticket value is treated as absent and is not written.
            if( _businessTicket != null && _businessTicket.Ticket != null )
            {
                _businessTicket.WriteXml( writer );
            }
            if( _parameters != null )
            {
                this.Parameters.WriteXml( writer );
            }
            writer.WriteEndElement();
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Deserialization Helper
        /// </summary>
        /// <param name="objectXml">Xml serialized <see cref="TaskActivator"/>, typically from <see cref="TaskActivator.ToXml()"/></param>
        /// <returns>New <see cref="TaskActivator"/></returns>
        public static TaskActivator Create( string objectXml )
        {
            return XmlUtil.Deserialize<TaskActivator>( objectXml );
        }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        public string ToXml()
        {
            return XmlUtil.Serialize<TaskActivator>( this );
        }

        /// <summary>
        /// Override default implementation.
        /// </summary>
        public override string ToString()
        {
            // Serializes, so it throws for an activator whose UniqueId is still Guid.Empty.
            return ToXml();
        }

        #endregion

        #region IKeyedItem<T> Members

        /// <summary>
        /// See <see cref="IKeyedItem&lt;TKey&gt; "/>
        /// </summary>
        public Guid Key
        {
            // Key and hash code both follow UniqueId. Changing UniqueId while the activator sits
            // in a hashed collection leaves it under its old slot.
            get { return _uniqueId; }
        }

        #endregion

        #region Hiding implementations.
        /// <summary>
        /// Overrides default implementation.
        /// </summary>
        public override int GetHashCode()
        {
            return _uniqueId.GetHashCode();
        }
        #endregion
    }
}
