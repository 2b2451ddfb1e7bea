/*
 * Writes typed property values and related-object references as empty XML elements onto a
 * caller-supplied XmlWriter, each element carrying a defName attribute plus a value or rGuid
 * attribute. The public Write overloads funnel into the generic Write<T>, which picks the element
 * name (String, Bit, Date, Integer or Decimal) from the type argument, formats the value and hands
 * off to _writeCeafPropertyElement. GenericValueConverter lets that generic method treat a T value
 * as its concrete type after checking that both types match. Starting, ending and flushing the
 * surrounding document is left to the caller.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Garletor.TMServer.Entities
{
    /// <summary>
    /// Helper class for writing out TM features that don't override the default
    /// XmlSerialization implementation of ICeafObject/IXmlSerializable.
    /// </summary>
    internal class TMXmlWriter
    {
        /// <summary>
        /// Produces milliseconds and a colon-separated UTC offset; it is always applied with the
        /// invariant culture.
        /// </summary>
        public const string DefaultCeafDateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffzzz";
        /// <summary>
        /// The writer is only written to here; it is never closed or disposed by this class.
        /// </summary>
        private readonly XmlWriter XmlWriter;

        /// <summary>
        /// Blocks construction without a writer, so XmlWriter is non-null in every instance.
        /// </summary>
        private TMXmlWriter() { }

        public TMXmlWriter(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            XmlWriter = writer;
        }

        #region Write
        public void Write(string defName, string value)
        {
            // An empty string is rejected too, still reported as ArgumentNullException.
            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }
            Write<string>(defName, value);
        }

        public void Write(string defName, bool value)
        {
            Write<bool>(defName, value);
        }

        public void Write(string defName, DateTime value)
        {
            Write<DateTime>(defName, value);
        }

        public void Write(string defName, int value)
        {
            Write<int>(defName, value);
        }

        public void Write(string defName, decimal value)
        {
            Write<decimal>(defName, value);
        }

        /// <summary>
        /// Writes the rGuid and defname
        /// </summary>
        /// <param name="defName">Name of the def.</param>
        /// <param name="relatedObjectUniqueId">The related object unique id.</param>
        public void WriteRelatedObject(string defName, Guid relatedObjectUniqueId)
        {
            if (String.IsNullOrEmpty(defName))
            {
                throw new ArgumentNullException("defName");
            }
            // An empty guid counts as no relation and is rejected.
            if (relatedObjectUniqueId.Equals(Guid.Empty))
            {
                throw new ArgumentNullException("relatedObjectUniqueId");
            }
            XmlWriter.WriteStartElement("RelatedObject");
            XmlWriter.WriteAttributeString("defName", defName);
            XmlWriter.WriteAttributeString("rGuid", relatedObjectUniqueId.ToString());
            XmlWriter.WriteEndElement();
        }

        #endregion

        #region Private Methods

        private void Write<T>(string defName, T value)
        {
            if (String.IsNullOrEmpty(defName))
            {
                throw new ArgumentNullException("defName");
            }

            // Each overload fixes T to one of the five types, so exactly one branch runs.
            if (typeof(T) == typeof(string))
            {
                GenericValueConverter<T, string> defaultVal = new GenericValueConverter<T, string>(value);
                _writeCeafPropertyElement("String", defName, defaultVal.Convert());
            }
            else if (typeof(T) == typeof(bool))
            {
                GenericValueConverter<T, bool> defaultVal = new GenericValueConverter<T, bool>(value);
                // Booleans are stored as "1" or "0", not "True" or "False".
                _writeCeafPropertyElement("Bit", defName, defaultVal.Convert() ? "1" : "0");
            }
            else if (typeof(T) == typeof(DateTime))
            {
                GenericValueConverter<T, DateTime> defaultVal = new GenericValueConverter<T, DateTime>(value);
                DateTime date = defaultVal.Convert();
                // UTC values are converted to local time first so the written offset is the local
                // one; Local and Unspecified values are formatted as they are.
                _writeCeafPropertyElement("Date", defName, (date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date).ToString(DefaultCeafDateTimeFormat, CultureInfo.InvariantCulture));
            }
            else if (typeof(T) == typeof(int))
            {
                GenericValueConverter<T, int> defaultVal = new GenericValueConverter<T, int>(value);
                // Integers use ToString with the current culture; decimals use the invariant
                // culture so the separator is always a period.
                _writeCeafPropertyElement("Integer", defName, defaultVal.Convert().ToString());
            }
            else if (typeof(T) == typeof(decimal))
            {
                GenericValueConverter<T, decimal> defaultVal = new GenericValueConverter<T, decimal>(value);
                _writeCeafPropertyElement("Decimal", defName, defaultVal.Convert().ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                // Not reachable through the public overloads, since each passes a supported type.
                throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ErrorCeafDataTypeNotSupported,
                    typeof(T).FullName));
            }
        }


        /// <summary>
        /// WriteAttributeString escapes special characters, so any string value is safe to place in
        /// the attribute.
        /// </summary>
        private void _writeCeafPropertyElement(string elementName, string defName, string value)
        {
            XmlWriter.WriteStartElement(elementName);
            XmlWriter.WriteAttributeString("defName", defName);
            XmlWriter.WriteAttributeString("value", value);
            XmlWriter.WriteEndElement();
        }
        #endregion

        #region Helper Classes

        private class GenericValueConverter<TValue, TConvertTo>
        {
            public readonly TValue Value;

            private GenericValueConverter() { }

            public GenericValueConverter(TValue value)
            {
                // Checking at construction guarantees that the cast in Convert cannot fail.
                if (typeof(TValue) != typeof(TConvertTo))
                {
                    throw new InvalidOperationException(
                        String.Format(CultureInfo.CurrentCulture, Properties.Resources.ErrorInvalidConversion, typeof(TValue).Name, typeof(TConvertTo).Name));
                }
                Value = value;
            }

            public object ToObject()
            {
                return Value;
            }

            public TConvertTo Convert()
            {
                // Boxing to object first is required because the compiler cannot convert an open
                // TValue directly to TConvertTo.
                return (TConvertTo)(object)Value;
            }

            public override string ToString()
            {
                // A null reference value would throw here, since Convert returns it unchanged.
                return Convert().ToString();
            }

        }
        #endregion
    }
}
