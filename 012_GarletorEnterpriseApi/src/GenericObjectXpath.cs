/*
 * XPath templates over the object data document. The {n} placeholders are filled in with
 * string.Format, and the cd prefix must be bound to GenericObjectXsd.NamespaceUri in the namespace
 * manager used to evaluate them.
 */
namespace Garletor.Enterprise.Api
{
    public static class GenericObjectXpath
    {
        /// <summary>
        /// {0} is inserted without quotes, so XPath compares it as a number; ObjectByUniqueId wraps
        /// its value in apostrophes and compares text.
        /// </summary>
        public const string ObjectById = "/cd:Data/cd:Object[@id={0}]";
        public const string ObjectByUniqueId = "/cd:Data/cd:Object[@guid='{0}']";
        public const string ObjectsByType = "/cd:Data/cd:Object[@objType = '{0}']";
        public const string ObjectByTypeAndDefinitionValue = "/cd:Data/cd:Object[@objType = '{0}'][*[@defName = '{1}'][@value = '{2}']]";
        public const string MetadataDefinitions = "/cd:Data/cd:Object[@objType = 'mdf']/cd:Definition/@defName";
        public const string MetadataDefinitionObjectByDefName = "/cd:Data/cd:Object[@objType = 'mdf'][cd:Definition/@defName = '{0}']";
        public const string ObjectMetadataNodesByIdAndDefName = "/cd:Data/cd:Object[@id={0}]/*[@defName='{1}']";
        public const string ObjectMetadataNodesByUniqueIdAndDefName = "/cd:Data/cd:Object[@guid='{0}']/*[@defName='{1}']";
        public const string AllObjectsExcludingDefinitions = "/cd:Data/cd:Object[@objType != 'mdf']";
        public const string AllObjects = "/cd:Data/cd:Object";
        /// <summary>
        /// Keeps each Object whose objType matches no earlier sibling, so types a, b, a yield the
        /// first a and the b.
        /// </summary>
        public const string DistinctObjectTypes = "/cd:Data/cd:Object[not(@objType=preceding-sibling::cd:Object/@objType)]";
    }
}
