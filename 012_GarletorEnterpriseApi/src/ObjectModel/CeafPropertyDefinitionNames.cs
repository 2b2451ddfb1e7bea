using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Api.ObjectModel
{
    /// <summary>
    /// Definition names of properties that queries ask for.
    /// </summary>
    public static class CeafPropertyDefinitionNames
    {
        public const string Name = DefinitionNames.ObjectName;
        public const string LanguageID = CeafLanguageConstants.FieldNames.LCID;
        public const string ObjectTypeSummary = CeafOrganizationConstants.FieldNames.ObjectTypeStats;
    }
}
