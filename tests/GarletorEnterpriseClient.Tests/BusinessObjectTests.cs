using System;
using System.Reflection;
using System.Xml;
using Garletor.Enterprise.Api.DataContract.Platform;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Client;
using Xunit;

namespace GarletorEnterpriseClient.Tests
{
    public class BusinessObjectTests
    {
        [Fact]
        public void UserIsSavedToXmlWithItsContextAndReadBack()
        {
            var context = new BusinessDataContext();
            var user = new User(context) { Username = "alice", EmailAddress = "alice@example.org", AccountEnabled = true, Name = "Alice" };
            user.ParentId = Guid.NewGuid();
            user.OrganizationId = user.ParentId;
            user.SetPassword("s3cret");

            string xml = context.Container.ToXml();
            var read = new BusinessDataContext(CeafManagers.ObjectModelManager.CreateCeafObjectCollection(xml));
            var copy = new User(read) { Entity = read.Container.GetObject<ICeafUser>(user.Id) };

            Assert.Equal("alice", copy.Username);
            Assert.Equal("alice@example.org", copy.EmailAddress);
            Assert.True(copy.AccountEnabled);
            Assert.Equal("Alice", copy.Name);
            Assert.Equal(user.ParentId, copy.ParentId);
            XmlElement password = copy.Entity.GetCustomProperty("usrPassword").DocumentElement;
            Assert.Equal(user.Entity.GetCustomProperty("usrPassword").OuterXml, password.OuterXml);
            Assert.NotEmpty(password.GetAttribute("passwordHash"));
            Assert.Equal(xml, read.Container.ToXml());
        }

        [Fact]
        public void ContextHoldingANewObjectIsModified()
        {
            var context = new BusinessDataContext();
            Assert.False(context.IsModified);

            new User(context) { Username = "bob" };

            Assert.True(context.IsModified);
        }

        [Fact]
        public void ObjectsOfAnotherOrganizationAreRefused()
        {
            Guid organization = Guid.NewGuid();
            var user = new User(new BusinessDataContext()) { OrganizationId = organization, ParentId = organization };
            var stranger = new User(new BusinessDataContext()) { OrganizationId = Guid.NewGuid(), ParentId = organization };

            Assert.True(BusinessDataContext.AssertOrganizationAffinity(new[] { user }, organization, true));
            Assert.False(BusinessDataContext.AssertOrganizationAffinity(new[] { user, stranger }, organization, false));
            var error = Assert.Throws<InvalidOperationException>(() => BusinessDataContext.AssertOrganizationAffinity(stranger, organization, true));
            Assert.Contains(organization.ToString(), error.Message);
        }
    }

    public class ParameterTests
    {
        [Fact]
        public void DatesAndDoublesReadBackUnchanged()
        {
            var parameters = new Parameters();
            var when = new DateTime(2024, 5, 6, 7, 8, 9, 123, DateTimeKind.Utc);
            parameters.SetValue("When", when);
            parameters.SetValue("Ratio", 0.1 + 0.2);

            var copy = Parameters.Create(parameters.ToXml());

            Assert.Equal(when, copy.GetDateTime("When"));
            Assert.Equal(DateTimeKind.Utc, copy.GetDateTime("When").Kind);
            Assert.Equal(0.1 + 0.2, copy.GetDouble("Ratio"));
            var stored = Parameters.Create("<Parameters><Parameter name=\"When\" type=\"System.DateTime\" isArray=\"False\"><Value>05/06/2024 07:08:09</Value></Parameter></Parameters>");
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), stored.GetDateTime("When"));
        }

        [Fact]
        public void TypesTheWriterNeverWritesAsObjectsAreRefused()
        {
            string xml = "<Parameters><Parameter name=\"V\" type=\"" + typeof(Version).AssemblyQualifiedName + "\" isArray=\"False\"><Value>"
                + "<Version xmlns=\"http://schemas.datacontract.org/2004/07/System\"><_Build>3</_Build><_Major>1</_Major><_Minor>2</_Minor><_Revision>4</_Revision></Version>"
                + "</Value></Parameter></Parameters>";

            var error = Assert.Throws<TargetInvocationException>(() => Parameters.Create(xml));
            Assert.IsType<InvalidOperationException>(error.InnerException);
        }
    }
}
