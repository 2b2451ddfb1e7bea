/*
 * Tests the client business objects against a data context and a remoting proxy. Users are written
 * to XML through their context's container and read back, saved in one batch, and enumerated under
 * an organization. FakeServer is a RealProxy whose transparent proxy is cast to the connection;
 * its Invoke answers calls by method name and records queries and saved XML for the tests to
 * inspect. ParameterTests covers the XML round trip of typed parameter values and the refusal of
 * an object type the reader does not accept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Client;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.DataContract.Platform;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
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
            // SetPassword fills the usrPassword custom property, which is compared below as XML
            // and must carry a non-empty passwordHash attribute.
            user.SetPassword("s3cret");

            string xml = context.Container.ToXml();
            // The XML from the first context builds a new collection, and a fresh User is pointed
            // at the entity with the same Id, so every assertion checks what survived
            // serialisation.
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
            // Writing the read container again must yield identical XML, so the round trip neither
            // loses nor reorders anything.
            Assert.Equal(xml, read.Container.ToXml());
        }

        [Fact]
        public void ContextHoldingANewObjectIsModified()
        {
            var context = new BusinessDataContext();
            Assert.False(context.IsModified);

            // Creating a User in the context is enough to mark the context modified; the object
            // itself is not kept.
            new User(context) { Username = "bob" };

            Assert.True(context.IsModified);
        }

        [Fact]
        public void UsersSharingAContextAreSentOnceEach()
        {
            var server = new FakeServer();
            var context = new BusinessDataContext();
            Guid organization = Guid.NewGuid();
            // Only the first user is given the connection. Saving both through it must send a
            // single XML document whose root has one child per user.
            var alice = new User(context) { Username = "alice", ParentId = organization, OrganizationId = organization, Connection = server.Connection };
            var bob = new User(context) { Username = "bob", ParentId = organization, OrganizationId = organization };

            alice.SaveObjects(new IBusinessObject[] { alice, bob });

            var sent = new XmlDocument();
            sent.LoadXml(server.Saved.Single());
            Assert.Equal(2, sent.DocumentElement.ChildNodes.Count);
        }

        [Fact]
        public void EnumeratingQueriesOnlyTheIdsFoundUnderTheObject()
        {
            Guid user = Guid.NewGuid();
            var server = new FakeServer { Ids = new[] { user } };
            var entity = new BusinessDataContext().CreateProxy<ICeafOrganization>("org");
            var organization = new Organization(server.Connection, entity);

            // The first enumeration gets one id from GetObjectIds and queries it. The second gets
            // none, and because only one query is recorded, an empty id list leads to no query.
            organization.GetEnumerator<User, IUser, ICeafUser>(200, "usr", SearchScope.IncludeSubGroups).ToList();
            server.Ids = new Guid[0];
            organization.GetEnumerator<User, IUser, ICeafUser>(200, "usr", SearchScope.IncludeSubGroups).ToList();

            ICeafQuery query = server.Queries.Single();
            // The query actually issued uses the Ids scope and lists exactly the returned id under
            // "usr", not the IncludeSubGroups scope passed in.
            Assert.Equal(SearchScope.Ids, query.SearchScope);
            Assert.Equal(new[] { user }, query.ObjectTypes["usr"].ObjectIds);
        }

        /// <summary>
        /// Stands in for the connection, its object provider and its principal: allows every role,
        /// answers GetObjectIds with Ids and an empty collection to queries, and keeps what it is sent.
        /// </summary>
        private sealed class FakeServer : RealProxy, IRemotingTypeInfo
        {
            /// <summary>
            /// Returned by GetObjectIds; a test may replace it between calls.
            /// </summary>
            public Guid[] Ids = new Guid[0];
            public readonly List<ICeafQuery> Queries = new List<ICeafQuery>();
            public readonly List<string> Saved = new List<string>();

            /// <summary>
            /// The proxy is created for IServerConnection. Because CanCastTo always answers true,
            /// the same transparent proxy can also be cast to the provider and principal types.
            /// </summary>
            public FakeServer() : base(typeof(IServerConnection))
            {
            }

            public IServerConnection Connection
            {
                get { return (IServerConnection)GetTransparentProxy(); }
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                return true;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result;
                switch (call.MethodName)
                {
                    case "CreateInstanceProvider":
                    case "get_CurrentPrincipal":
                        // Both calls return the proxy itself, so later provider and principal
                        // calls also end up in this Invoke.
                        result = GetTransparentProxy();
                        break;
                    case "IsInRole":
                        result = true;
                        break;
                    case "GetObjectIds":
                        result = Ids;
                        break;
                    case "GetObjectCollection":
                        // The third argument of GetObjectCollection is the query. It is recorded,
                        // and an empty collection is returned.
                        Queries.Add((ICeafQuery)call.Args[2]);
                        result = CeafManagers.ObjectModelManager.CreateCeafObjectCollection();
                        break;
                    case "Save":
                        Saved.Add((string)call.Args[0]);
                        result = null;
                        break;
                    default:
                        result = null;
                        break;
                }
                // The result goes back with no out arguments, on the call's own logical context.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void ObjectsOfAnotherOrganizationAreRefused()
        {
            Guid organization = Guid.NewGuid();
            var user = new User(new BusinessDataContext()) { OrganizationId = organization, ParentId = organization };
            var stranger = new User(new BusinessDataContext()) { OrganizationId = Guid.NewGuid(), ParentId = organization };

            // With the last argument false, an object from another organization makes the call
            // return false. With it true, the call throws, and the message contains the
            // organization guid. The outsider shares the ParentId, so it is the OrganizationId
            // that is checked.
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
            // 0.1 + 0.2 has no exact binary form, so getting the same double back shows the value
            // is written without rounding.
            parameters.SetValue("Ratio", 0.1 + 0.2);

            var copy = Parameters.Create(parameters.ToXml());

            // The Kind must survive as well as the value, because DateTime equality alone ignores
            // Kind.
            Assert.Equal(when, copy.GetDateTime("When"));
            Assert.Equal(DateTimeKind.Utc, copy.GetDateTime("When").Kind);
            Assert.Equal(0.1 + 0.2, copy.GetDouble("Ratio"));
            // A value stored as plain date text without milliseconds also parses, to the same
            // ticks.
            var stored = Parameters.Create("<Parameters><Parameter name=\"When\" type=\"System.DateTime\" isArray=\"False\"><Value>05/06/2024 07:08:09</Value></Parameter></Parameters>");
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), stored.GetDateTime("When"));
        }

        [Fact]
        public void TypesTheWriterNeverWritesAsObjectsAreRefused()
        {
            // The value is a data-contract serialised Version. The reader refuses it, and the
            // InvalidOperationException reaches the caller wrapped in a TargetInvocationException.
            string xml = "<Parameters><Parameter name=\"V\" type=\"" + typeof(Version).AssemblyQualifiedName + "\" isArray=\"False\"><Value>"
                + "<Version xmlns=\"http://schemas.datacontract.org/2004/07/System\"><_Build>3</_Build><_Major>1</_Major><_Minor>2</_Minor><_Revision>4</_Revision></Version>"
                + "</Value></Parameter></Parameters>";

            var error = Assert.Throws<TargetInvocationException>(() => Parameters.Create(xml));
            Assert.IsType<InvalidOperationException>(error.InnerException);
        }
    }
}
