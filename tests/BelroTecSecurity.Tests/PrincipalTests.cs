/*
 * Checks that a principal built from an identity and a roles document grants a role only for the
 * organization guid and object type the document lists, accepts a role name in another case or as
 * a backslash-joined path, and rejects a document that fails schema validation.
 */
using System;
using System.Xml.Schema;
using BelroTec.Security;
using Xunit;

namespace BelroTecSecurity.Tests
{
    public class PrincipalTests
    {
        private static readonly Guid Org = new Guid("AAAAAAAA-0000-0000-0000-000000000001");

        /// <summary>
        /// The guid here must equal Org for any grant to apply; pid 11 is marked restricted, which
        /// the last assertion of the first test relies on.
        /// </summary>
        private const string Roles =
            "<Data><Usr><Org id=\"3\" guid=\"AAAAAAAA-0000-0000-0000-000000000001\">" +
            "<ObjType type=\"usr\"><Pid pid=\"10\" role=\"view\" /><Pid pid=\"11\" role=\"edit\" restricted=\"1\" /></ObjType>" +
            "</Org></Usr></Data>";

        [Fact]
        public void RolesDocumentGrantsRolesPerOrganizationAndObjectType()
        {
            var principal = new GarletorPrincipal(new GarletorIdentity("ticket"), Roles);

            Assert.True(principal.IsInRole(Org, "usr", "View"));
            Assert.True(principal.IsInRole(Org + "\\usr\\view"));
            Assert.False(principal.IsInRole(Org, "grp", "view"));
            Assert.False(principal.IsInRole(Guid.NewGuid(), "usr", "view"));
            // A restricted role needs the object to check against the organization.
            Assert.Throws<ArgumentNullException>(() => principal.IsInRole(Org, "usr", "edit", Guid.Empty));
        }

        [Fact]
        public void RolesDocumentOutsideTheSchemaIsRejected()
        {
            Assert.Throws<XmlSchemaValidationException>(() =>
                new GarletorPrincipal(new GarletorIdentity("ticket"), "<Data><Usr><Org id=\"x\" /></Usr></Data>"));
        }
    }
}
