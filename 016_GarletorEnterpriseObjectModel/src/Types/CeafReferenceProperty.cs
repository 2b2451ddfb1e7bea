#region Using Directives

using System;
using System.Linq.Expressions;
using System.Xml;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;

#endregion

namespace Garletor.Enterprise.ObjectModel.Types
{
    /// <summary>
    /// Defines a class that contains a single strongly typed reference value, exposed through
    /// <see cref="ICeafReferenceProperty{T}"/>.
    /// </summary>
    /// <typeparam name="T">The Type of the wrapped value.</typeparam>
    internal class CeafReferenceProperty<T> : CeafPropertyBase, ICeafReferenceProperty<T> where T : class
    {
        /// <summary>
        /// Null means the property has no value; IsNull reports this, and the value writers then
        /// emit the empty marker instead of a value.
        /// </summary>
        private T _value;

        /// <summary>
        /// The wrapped type is passed to the base so it knows the runtime type of the value, even
        /// before a value is set.
        /// </summary>
        public CeafReferenceProperty() : base(typeof(T)) {}

        public CeafReferenceProperty(MetadataDefinitionType metadataDefinitionType)
            : base(typeof(T), metadataDefinitionType) {}

        public CeafReferenceProperty(MetadataDefinitionType metadataDefinitionType, int order)
            : base(typeof(T), metadataDefinitionType, order) {}

        /// <summary>
        /// Builds a property for a value the caller supplies. The value is stored without raising
        /// OnModified, and the property is then flagged as new, so it is written even when only
        /// changed properties are requested.
        /// </summary>
        public CeafReferenceProperty(MetadataDefinitionType metadataDefinitionType, string definitionName, T value)
            : base(typeof(T), metadataDefinitionType)
        {
            Name = definitionName;
            // False keeps the construction from counting as a modification. IsNew is set on the
            // next line instead.
            SetValue(value, false);
            IsNew = true;
        }

        /// <summary>
        /// Chains to the named constructor first, so IsNew is already set when Order is assigned.
        /// </summary>
        public CeafReferenceProperty(MetadataDefinitionType metadataDefinitionType, int order, string definitionName, T value)
            : this(metadataDefinitionType, definitionName, value)
        {
            Order = order;
        }

        public override bool IsNull
        {
            get { return (_value == null); }
        }

        public override object ObjectValue
        {
            get { return _value; }
        }

        /// <summary>
        /// This is the single place that stores the value. Passing false loads a value without
        /// marking the property changed, as the readers and constructors do; passing true raises
        /// OnModified, as the public setter does.
        /// </summary>
        protected void SetValue(T value, bool sendOnModified)
        {
            _value = value;

            if (sendOnModified)
            {
                OnModified();
            }
        }

        #region ICeafReferenceProperty<T> Members

        /// <summary>
        /// Gets or sets the wrapped value.
        /// </summary>
        /// <value>
        /// Type: <typeparamref name="T"/>
        /// <br/>
        /// A strongly typed wrapped value.
        /// </value>
        public T Value
        {
            get { return _value; }
            // Setting through the public property always raises OnModified, even when the new
            // value equals the old one.
            set { SetValue(value, true); }
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Reads the property from the supplied XmlReader.
        /// </summary>
        /// <param name="reader">
        /// Type: System.Xml.XmlReader
        /// <br/>
        /// The XmlReading stream from which to deserialize the object.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// The exception that is thrown when <paramref name="reader"/> is null.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        ///    The exception that is thrown when an element is not a valid value type.
        /// </exception>
        /// <filterpriority>2</filterpriority>
        public override void ReadXml(XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // Reads forward until the reader is exhausted. Every element in the CeafData namespace
            // along the way must be one of the accepted value types.
            while (reader.Read())
            {
                // Elements in other namespaces, and non-element nodes, are skipped without error.
                if (reader.NodeType == XmlNodeType.Element &&
                    reader.NamespaceURI == "http://schemas.garletor.com/2008/CeafData")
                {
                    switch (reader.LocalName)
                    {
                        case "String":
                        case "PickList":
                        case "Custom":
                            // Each matching element is handed to the base reader at its current
                            // position.
                            base.ReadXml(reader);
                            break;
                        default:
                            // Any other CeafData element stops the read with an exception, so the
                            // property may be left partly loaded.
                            throw new InvalidOperationException(string.Format(
                                                                    System.Globalization.CultureInfo.InvariantCulture,
                                                                    "Element {0} is not a valid Value Type.", reader.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Converts the object into an XML representation
        /// </summary>
        /// <param name="writer">The writer stream to which the object is serialized.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="writer"/> is
        /// null.</exception>
        public override void WriteXml(XmlWriter writer)
        {
            WriteXml(writer, CeafSerializationOptions.All);
        }

        /// <summary>
        /// Converts the object into an XML representation specifying options for serialization.
        /// </summary>
        /// <param name="writer">The writer stream to which the object is serialized.</param>
        /// <param name="options">The serialization options.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="writer"/>
        /// is null.</exception>
        public override void WriteXml(XmlWriter writer, CeafSerializationOptions options)
        {
            // Don't write unmodified properties to the output
            if ((options & CeafSerializationOptions.ModifiedOnly) == CeafSerializationOptions.ModifiedOnly &&
                !IsModified && !IsNew)
            {
                return;
            }

            // Only the reference-typed definition kinds are accepted. Any other kind throws rather
            // than writing output in a form the base cannot produce.
            switch (MetadataDefinitionType)
            {
                case MetadataDefinitionType.Custom:
                case MetadataDefinitionType.String:
                case MetadataDefinitionType.PickListItem:
                    base.WriteXml(writer, options);
                    break;
                default:
                    throw new InvalidOperationException(string.Format(
                                                            System.Globalization.CultureInfo.CurrentCulture,
                                                            Resources.PropertyTypeUnsupportedException,
                                                            MetadataDefinitionType.ToString()));
            }
        }
        #endregion

        /// <summary>
        /// Converts an array of <typeparamref name="T"/> values to an array of <typeparamref
        /// name="TProp"/> objects.
        /// </summary> 
        /// <typeparam name="TProp">The type parameter of the generic property object to return.
        /// </typeparam>
        /// <param name="f">The converstion function.</param>
        /// <param name="values">The <typeparamref name="T"/> values to be converted.</param>
        /// <returns>The converted array.</returns>
        public static TProp[] ToArray<TProp>(Expression<Func<T, TProp>> f, T[] values) where TProp : ICeafReferenceProperty<T>
        {
            // A null array yields an empty array rather than null, so callers can always iterate
            // the result. The expression is compiled on every call.
            return values != null ? System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(values, f.Compile())) : new TProp[] { };
        }
    }
}
