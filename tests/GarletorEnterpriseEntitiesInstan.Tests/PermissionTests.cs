/*
 * Checks the two ways permission lists are read. PermissionParser walks a permissions document and
 * gives each permission the type of its enclosing ObjectType element. A permission template stores
 * a permission array in its ptPermissions custom property and rebuilds the array from that
 * document.
 */
using System.Linq;
using System.Xml;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Entities.Instance;
using Xunit;

namespace GarletorEnterpriseEntitiesInstan.Tests
{
    public class PermissionTests
    {
        private const string Document =
            "<p:Permissions xmlns:p=\"http://schemas.vendor.example/2008/CeafCustomData\">" +
            "<p:ObjectType type=\"usr\">" +
            "<p:Permission pid=\"10\" name=\"view\" allow=\"1\" />" +
            "<p:Permission pid=\"11\" name=\"edit\"><p:Dependent pid=\"10\" /></p:Permission>" +
            "</p:ObjectType>" +
            "<p:ObjectType type=\"grp\"><p:Permission pid=\"20\" name=\"add\" /></p:ObjectType>" +
            "</p:Permissions>";

        [Fact]
        public void PermissionParserReadsEachPermissionWithItsTypeAndDependents()
        {
            var doc = new XmlDocument();
            doc.LoadXml(Document);

            // Permissions come out in document order. A missing allow attribute reads as not
            // allowed, and each Dependent child adds its pid to the dependent ids.
            ICeafPermission[] permissions = new PermissionParser(doc).CurrentToArray();

            Assert.Equal(new[] { "usr:10:view", "usr:11:edit", "grp:20:add" },
                permissions.Select(p => p.ObjectType + ":" + p.PermissionId + ":" + p.Name).ToArray());
            Assert.Equal(new[] { 10 }, permissions[1].DependentPermissionIds);
            Assert.Empty(permissions[0].DependentPermissionIds);
            Assert.True(permissions[0].IsAllowed);
            Assert.False(permissions[1].IsAllowed);
        }

        [Fact]
        public void TemplatePermissionsAreKeptAsAPermissionsDocument()
        {
            var edit = new CeafPermission(11, "usr", "edit") { IsAllowed = true };
            edit.AddDependentPermissionId(10);
            var template = new CeafPermissionTemplate();

            template.Permissions = new ICeafPermission[] { new CeafPermission(10, "usr", "view"), edit, new CeafPermission(20, "grp", "add") };

            // The three permissions are grouped by object type, so the document holds two
            // ObjectType elements. The second child of the first group is the edit permission,
            // written with allow="1".
            XmlDocument stored = template.GetCustomProperty("ptPermissions");
            Assert.Equal(2, stored.DocumentElement.ChildNodes.Count);
            Assert.Equal("1", ((XmlElement)stored.DocumentElement.FirstChild.ChildNodes[1]).GetAttribute("allow"));
            ICeafPermission[] read = template.Permissions;
            Assert.Equal(new[] { 10, 11, 20 }, read.Select(p => p.PermissionId).ToArray());
            Assert.Equal(new[] { 10 }, read[1].DependentPermissionIds);
            // Reading back keeps the original order and flags, with false wherever IsAllowed was
            // never set.
            Assert.Equal(new[] { false, true, false }, read.Select(p => p.IsAllowed).ToArray());
        }
    }
}
