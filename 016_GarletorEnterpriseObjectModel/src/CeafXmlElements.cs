namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// Namespaces of the CEAF data and query XML.
    /// </summary>
    internal static class XmlNamespaces
    {
        public const string CEAF_DATA_NAMESPACE = "http://schemas.garletor.com/2008/CeafData";
        public const string CEAF_QUERY_NAMESPACE = "http://schemas.garletor.com/2008/CeafQuery";
    }

    /// <summary>
    /// Namespaces of the CEAF XML, by name.
    /// </summary>
    internal static class Namespaces
    {
        public const string CeafData = XmlNamespaces.CEAF_DATA_NAMESPACE;
    }

    /// <summary>
    /// Strings shared by the data table handlers.
    /// </summary>
    internal static class ConstStrings
    {
        /// <summary>
        /// The namespace of the elements the data table handlers build.
        /// </summary>
        public const string subSchemaNs = XmlNamespaces.CEAF_DATA_NAMESPACE;

        public const string UnimplementedAttribute = "Processing of attribute [{0}] is not implemented on element [{1}].";
    }

    /// <summary>
    /// Element and attribute names of the CEAF data XML.
    /// </summary>
    internal static class CeafXmlElements
    {
        public const string Namespace = XmlNamespaces.CEAF_DATA_NAMESPACE;

        public const string Audit = "Audit";
        public const string Bit = "Bit";
        public const string Date = "Date";
        public const string MetadataDefinition = "Definition";
        public const string ObjectType = "ObjectType";
        public const string PickListOption = "PickListOption";
        public const string RelatedObjectType = "RelatedObjectType";
        public const string Validation = "Validation";

        public const string Attribute_action = "action";
        public const string Attribute_date = "date";
        public const string Attribute_defName = "defName";
        public const string Attribute_defType = "defType";
        public const string Attribute_default = "default";
        public const string Attribute_key = "key";
        public const string Attribute_localizable = "localizable";
        public const string Attribute_ltid = "ltid";
        public const string Attribute_message = "message";
        public const string Attribute_order = "order";
        public const string Attribute_pid = "pid";
        public const string Attribute_readonly = "readonly";
        public const string Attribute_required = "required";
        public const string Attribute_timestamp = "timestamp";
        public const string Attribute_type = "type";
        public const string Attribute_userId = "userId";
        public const string Attribute_value = "value";
        public const string Attribute_vid = "vid";
    }

    /// <summary>
    /// Table and column names of the CEAF data as the data readers return it.
    /// </summary>
    internal static class StorageElements
    {
        public const string DataTable_Audit = "Audit";
        public const string DataTable_Bit = "Bit";
        public const string DataTable_Cost = "Cost";
        public const string DataTable_Date = "Date";

        public const string Field_action = "action";
        public const string Field_date = "date";
        public const string Field_id = "id";
        public const string Field_message = "message";
        public const string Field_order = "order";
        public const string Field_timestamp = "timestamp";
        public const string Field_userId = "userId";
        public const string Field_value = "value";
    }
}
