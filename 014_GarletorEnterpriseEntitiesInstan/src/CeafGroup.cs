using System.Globalization;
using System.Linq;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Entities.Instance
{
    /// <summary>
    /// Represents a ceaf:grp object: a group of users with its permissions.
    /// </summary>
    public class CeafGroup : CeafPermissionBase, ICeafGroup
    {
        public CeafGroup() : base(CeafGroupConstants.CeafObjectType, CeafGroupConstants.FieldNames.Permissions)
        {
        }

        public string Name
        {
            get { return GetString("objName"); }
            set { SetProperty("objName", value); }
        }

        public string Description
        {
            get { return GetString("objDesc"); }
            set { SetProperty("objDesc", value); }
        }

        /// <summary>
        /// Gets or sets the members, kept as related objects.
        /// </summary>
        public ICeafUser[] GroupMembers
        {
            get { return GetRelatedObjects<ICeafUser>(CeafGroupConstants.FieldNames.Members); }
            set { SetRelatedObjectIds(CeafGroupConstants.FieldNames.Members, value.Select(u => u.UniqueId).ToArray()); }
        }

        public bool SupportsSelfRegistration
        {
            get { return GetBit(CeafGroupConstants.FieldNames.SelfRegistered); }
            set { SetProperty(CeafGroupConstants.FieldNames.SelfRegistered, value); }
        }
    }

    /// <summary>
    /// Represents a ceaf:ap object: the permissions available on the server.
    /// </summary>
    public class CeafAvailablePermissions : CeafPermissionBase, ICeafAvailablePermissions
    {
        public CeafAvailablePermissions() : base(CeafAvailablePermissionConstants.CeafObjectType, CeafAvailablePermissionConstants.FieldNames.Permissions)
        {
        }
    }

    /// <summary>
    /// Represents a ceaf:lang object: a language of the server.
    /// </summary>
    public class CeafLanguage : CeafEntityBase, ICeafLanguage
    {
        public CeafLanguage() : base(CeafLanguageConstants.CeafObjectType)
        {
        }

        public int LCID
        {
            get { return GetInt32(CeafLanguageConstants.FieldNames.LCID); }
        }

        public CultureInfo CultureInfo
        {
            get { return new CultureInfo(LCID); }
        }

        public RegionInfo RegionInfo
        {
            get { return new RegionInfo(LCID); }
        }
    }
}
