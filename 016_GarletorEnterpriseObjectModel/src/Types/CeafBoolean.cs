/*
 * Boolean value property stored under the element name Bit. The value travels as a value attribute
 * holding 1 or 0, and an unset value is written through WriteIsEmptyAttribute instead. ToArray
 * turns a bool array into one property per element, all sharing one definition name.
 */
using System;
using System.Linq.Expressions;
using System.Xml;
using Garletor.Enterprise.Api;

namespace Garletor.Enterprise.ObjectModel.Types
{
    internal class CeafBoolean : CeafValueProperty<bool>
    {
        #region Constructors and Destructor

        public CeafBoolean() : base(MetadataDefinitionType.Bit)
        {
        }

        public CeafBoolean(string definitionName, bool value) : base(MetadataDefinitionType.Bit, definitionName, value)
        { 
        }

        #endregion

        #region Public Members

        public override string ElementName
        {
            get
            {
                return "Bit";
            }
        }

        public override void ReadPropertyValueXml(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            // Only the exact text 1 reads as true; 0, any other text or a missing attribute gives
            // false, and passing false keeps the read from counting as a change.
            SetValue(reader.GetAttribute(ValueAttributeName) == "1" ? true : false, false);
        }

        public override void WritePropertyValueXml(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            if (!IsNull)
            {
                writer.WriteAttributeString(ValueAttributeName, Value ? "1" : "0");
            }
            else
            {
                WriteIsEmptyAttribute(writer);
            }
        }

        public static CeafBoolean[] ToArray(string definitionName, bool[] values)
        {
            if (string.IsNullOrEmpty(definitionName))
                throw new ArgumentNullException("definitionName");

            // ( arg1 ) => new CeafBoolean( definitionName, arg1)
            ParameterExpression parameter = Expression.Parameter(typeof(bool), "n");
            // Builds n => new CeafBoolean(definitionName, n), reaching the name through a property
            // of an anonymous constant object; the base ToArray compiles this and applies it to
            // each value.
            NewExpression instance = Expression.New(typeof(CeafBoolean).GetConstructor(new Type[] { typeof(string), typeof(bool) }), Expression.Property(Expression.Constant(new { definitionName = definitionName }), "definitionName"), parameter);
            var f = Expression.Lambda<Func<bool, CeafBoolean>>(instance, parameter);
            
            return ToArray(f, values);
        }

        #endregion
    }
}
