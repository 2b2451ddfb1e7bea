/*
 * Holds string.Format templates for XPath queries over the roles document, matching a user's role
 * or permission id under an organization picked by numeric id or by guid.
 */
namespace BelroTec.Security.Schemas
{
	public static class RolesXpath
	{
	    public const string HasRoleByOrganizationId = @"/Data/Usr/Org[@id={0}]/ObjType[@type='{1}']/Pid[@role='{2}']";

	    /// <summary>
	    /// Callers pass an uppercased guid and, in IsInRole, a lowercased role; XPath string
	    /// matches are case-sensitive.
	    /// </summary>
	    public const string HasRoleByOrganizationUniqueId = @"/Data/Usr/Org[@guid='{0}']/ObjType[@type='{1}']/Pid[@role='{2}']";

	    public const string HasPermissionByOrganizationId = @"/Data/Usr/Org[@id={0}]/ObjType/Pid[@pid={1}]";

	    public const string HasPermissionByOrganizationUniqueId = @"/Data/Usr/Org[@guid='{0}']/ObjType/Pid[@pid={1}]";

	    public const string IsRoleRestrictedByOrganizationId = @"/Data/Usr/Org[@id={0}]/ObjType[@type='{1}']/Pid[@role='{2}'][@restricted]";

	    public const string IsRoleRestrictedByOrganizationUniqueId = @"/Data/Usr/Org[@guid='{0}']/ObjType[@type='{1}']/Pid[@role='{2}'][@restricted]";

	    public const string IsPermissionRestrictedByOrganizationId = @"/Data/Usr/Org[@id={0}]/ObjType/Pid[@pid='{1}'][@restricted]";

	    public const string IsPermissionRestrictedByOrganizationUniqueId = @"/Data/Usr/Org[@guid='{0}']/ObjType/Pid[@pid='{1}'][@restricted]";
	}
}
