/*
 * Nullable-backed property for a struct value such as bool: the value sits in _value, and IsNull,
 * Value, NullableValue and ObjectValue read it in different shapes. Constructors that take a value
 * store it without raising Modified and mark the property new. The public setters go through
 * SetValue with notification. ReadXml and WriteXml hand element handling to the base class after
 * checking that the element or metadata type is one of the supported value kinds.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel.Types
{
    internal class CeafValueProperty<T> : CeafPropertyBase, ICeafValueProperty<T> where T : struct
    {
        #region Constructors and Destructor

        public CeafValueProperty() : base(typeof (T))
        {
        }

        public CeafValueProperty(MetadataDefinitionType metadataDefinitionType) : base(typeof(T), metadataDefinitionType)
        {
        }

        public CeafValueProperty(MetadataDefinitionType metadataDefinitionType, int order) : base(typeof(T), metadataDefinitionType, order)
        {
        }

        /// <summary>
        /// Sets the value without raising Modified but marks the property new, so a freshly built
        /// property is still written when only changes are serialized.
        /// </summary>
        public CeafValueProperty(MetadataDefinitionType metadataDefinitionType, string definitionName, T value) : this(metadataDefinitionType)
        {
            Name = definitionName;
            SetValue(value, false);
            IsNew = true;
        }

        public CeafValueProperty(MetadataDefinitionType metadataDefinitionType, int order, string definitionName, T value) : this(metadataDefinitionType, definitionName, value)
        {
            Order = order;
        }

        public CeafValueProperty(MetadataDefinitionType metadataDefinitionType, string definitionName, T? value) : this(metadataDefinitionType)
        {
            Name = definitionName;
            // A null value leaves the property null but still new.
            if (value.HasValue)
            {
                SetValue(value.Value, false);
            }
            IsNew = true;
        }

        public CeafValueProperty(MetadataDefinitionType metadataDefinitionType, int order, string definitionName, T? value) : this(metadataDefinitionType, definitionName, value)
        {
            Order = order;
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// sendOnModified false serves construction and reads, so loading a value does not count as
        /// a change; the property setters pass true.
        /// </summary>
        protected void SetValue(T? value, bool sendOnModified)
        {
            _value = value;

            if ( sendOnModified )
            {
                OnModified();
            }
        }

        #endregion

        #region ICeafValueProperty<T>> Interface Implementation
        
        public T? NullableValue
        {
            get
            {
                return _value;
            }
            set
            {
                SetValue(value, true);
            }
        }
        
        public T Value
        {
            get
            {
                // Unset reads as default(T), for bool false, so use IsNull or NullableValue to
                // tell unset from a real default.
                return _value ?? new T();
            }
            set
            {
                SetValue(value, true);
            }
        }

        public override bool IsNull
        {
            get
            {
                return !_value.HasValue;
            }
        }

        public override object ObjectValue
        {
            // Boxes the value when it is set and returns null when it is not.
            get { return _value ?? null; }
        }

        public override void ReadXml(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            // Reads to the end of the reader, handing each element in the CeafData namespace with
            // a supported local name to the base reader. Any other element in that namespace
            // throws, and elements in other namespaces are passed over.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "http://schemas.garletor.com/2008/CeafData")
                {

                    switch (reader.LocalName)
                    {
                        case "Integer":
                        case "Bit":
                        case "Cost":
                        case "Date":
                        case "RelatedObject":
                            base.ReadXml(reader);
                            break;
                        default:
                            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Element {0} is not a valid Value Type.", reader.Name));
                    }
                }
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            WriteXml(writer, CeafSerializationOptions.Contextual | CeafSerializationOptions.Relationships | CeafSerializationOptions.Children);
        }

        public override void WriteXml(XmlWriter writer, CeafSerializationOptions options)
        {
            // With the Modified option, a value that is neither modified nor new writes nothing at
            // all.
            if ((options & CeafSerializationOptions.Modified) == CeafSerializationOptions.Modified && !IsModified && !IsNew)
                return;

            // Metadata types outside these five throw instead of being written.
            switch (MetadataDefinitionType)
            {
                case MetadataDefinitionType.Integer:
                case MetadataDefinitionType.Date:
                case MetadataDefinitionType.Cost:
                case MetadataDefinitionType.Relationship:
                case MetadataDefinitionType.Bit:
                    base.WriteXml(writer, options);
                    break;
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.PropertyTypeUnsupportedException, MetadataDefinitionType.ToString()));
            }
        }

        public static TProp[] ToArray<TProp>(Expression<Func<T, TProp>> f, T[] values) where TProp : ICeafValueProperty<T>
        {
            // A null values array gives an empty result; otherwise f is compiled on every call and
            // applied to each value in order.
            if (values == null)
                return new TProp[0];

            return values.Select(f.Compile()).ToArray();
        }

        #endregion

        #region Private Data Members

        private T? _value;

        #endregion
    }
}
