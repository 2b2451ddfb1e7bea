/*
 * Scopes numbered by position, from CurrentOrganization = 0 to TypePersistent = 19;
 * SearchWithinOrganization equals Organization (8) and Server equals System (5). Inserting a
 * member renumbers every member after it.
 */
namespace Garletor.Enterprise.Api
{
    public enum SearchScope
    {
        CurrentOrganization, 
        AvailableOrganizations,        
        CurrentBranch,
        CurrentNode,
        All,
        System,
        AvailableOrg,
        Parent,
        Organization,
        Ids,
        IncludeSubGroups,
        Folder,
        SpecificParent,
        Instance,
        Self,
        Children,
        Local,
        SearchObject,
        TypeGlobal,
        TypePersistent,
        SearchWithinOrganization = Organization,
        Server = System
    }
}
