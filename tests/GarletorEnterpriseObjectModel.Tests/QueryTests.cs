/*
 * Round-trip tests for queries made by the shared query manager. Each test builds or reads a
 * query, writes it with ToXml and parses that text back with CreateQuery. It then checks that the
 * scope, organization, object ids, filters and related or child types survive, and that writing
 * the read query gives the same text again. One test passes CreateQuery an XmlReader positioned
 * inside a larger document and checks where the reader is left afterwards.
 */
using System;
using System.Xml;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using Xunit;

namespace GarletorEnterpriseObjectModel.Tests
{
    public class QueryTests
    {
        [Fact]
        public void QueryFromTheQueryManagerIsWrittenToXmlAndReadBack()
        {
            ICeafQueryManager manager = CeafManagers.QueryManager;
            Guid id = Guid.NewGuid();
            // The query asks type "usr" for a single definition name and a single object id, and
            // the string filter is attached to that object type afterwards.
            ICeafQuery query = manager.CreateQuery(SearchScope.Ids, QueryOptions.IncludeDefinitions, "usr", new[] { "usrEmail" }, new[] { id });
            ((ICeafObjectType)query.ObjectTypes["usr"]).AddFilter(manager.CreateStringFilter("usrUsername", StringFilterOperator.Like, "ad%"));

            string xml = query.ToXml();
            // These fragments fix the exact spelling of the output: the IncludeDefinitions option
            // is written as includeDefinitions="1" and the Like operator as upper-case LIKE.
            Assert.Contains("<Query searchScope=\"Ids\" includeDefinitions=\"1\" xmlns=\"http://schemas.garletor.com/2008/CeafQuery\">", xml);
            // Concatenating the Guid uses its default ToString form, lower-case hex with hyphens,
            // so the writer must emit the id in that same form.
            Assert.Contains("<objType type=\"usr\"><def name=\"usrEmail\" /><obj guid=\"" + id + "\" />", xml);
            Assert.Contains("<stringFilter defName=\"usrUsername\" operator=\"LIKE\" value=\"ad%\" />", xml);

            ICeafQuery read = manager.CreateQuery(xml);
            Assert.Equal(SearchScope.Ids, read.SearchScope);
            Assert.Equal(new[] { id }, read.ObjectTypes["usr"].ObjectIds);
            // Comparing the whole text after a second write shows the read lost or reordered
            // nothing, including the filter, which is not asserted on its own.
            Assert.Equal(xml, read.ToXml());
        }

        [Fact]
        public void DefinitionQueryForAnOrganizationIsLimitedToThatOrganization()
        {
            Guid org = Guid.NewGuid();

            // The definition query crosses to the read query only as XML, so the organization id
            // must be written into that XML to come back.
            ICeafQuery read = CeafManagers.QueryManager.CreateQuery(CeafManagers.QueryManager.CreateObjectTypeDefinitionQuery(org, "usr").ToXml());

            Assert.Equal(org, read.OrganizationId);
        }

        [Fact]
        public void QueryInsideALargerDocumentLeavesTheFollowingElementsToTheCaller()
        {
            // The Query element sits between the Wrap start tag and an After sibling, with
            // whitespace text between all of them.
            string xml = "<Wrap>\n  <Query searchScope=\"Ids\" xmlns=\"http://schemas.garletor.com/2008/CeafQuery\">\n"
                + "    <objType type=\"usr\" />\n  </Query>\n  <After />\n</Wrap>";
            XmlReader reader = XmlReader.Create(new System.IO.StringReader(xml));
            // ReadStartElement consumes the Wrap start tag and leaves the reader on the whitespace
            // before Query, so CreateQuery has to move past that whitespace itself.
            reader.ReadStartElement("Wrap");

            ICeafQuery read = CeafManagers.QueryManager.CreateQuery(reader);

            Assert.Equal(SearchScope.Ids, read.SearchScope);
            Assert.True(read.ObjectTypes.ContainsKey("usr"));
            // MoveToContent skips the whitespace after the Query end tag; landing on After proves
            // CreateQuery consumed exactly the Query element and nothing of its sibling.
            Assert.Equal(XmlNodeType.Element, reader.MoveToContent());
            Assert.Equal("After", reader.LocalName);
        }

        [Fact]
        public void RelatedAndChildObjectTypesKeepTheirLinkDataAndLimitThroughXml()
        {
            ICeafQueryManager manager = CeafManagers.QueryManager;
            // Builds a "grp" query holding a related "usr" type with link settings and tags, which
            // in turn holds a child "pt" type limited to 5 by "objName".
            ICeafQuery query = manager.CreateQuery(SearchScope.Organization, QueryOptions.None, "grp");
            ICeafRelatedObjectType members = manager.CreateCeafRelatedObjectType("usr", QueryOptions.IncludeTags, new[] { "usrEmail" });
            members.LinkSelectionType = ObjectAssociationType.Unassociated;
            members.DefaultLinkTypeId = 7;
            members.IncludeLinkData = true;
            ICeafChildObjectType children = manager.CreateCeafChildObjectType("pt", QueryOptions.ExcludeRelatedObjects);
            children.Limit = manager.CreateCeafQueryLimit("objName", 5);
            members.AddChildObjectType(children);
            query.ObjectTypes["grp"].AddRelatedObjectType(members);

            ICeafQuery read = manager.CreateQuery(query.ToXml());

            // Related types are read back by position, and index 0 is the only one added.
            ICeafRelatedObjectType readMembers = read.ObjectTypes["grp"].RelatedObjectTypes[0];
            Assert.Equal(ObjectAssociationType.Unassociated, readMembers.LinkSelectionType);
            Assert.Equal(7, readMembers.DefaultLinkTypeId);
            Assert.True(readMembers.IncludeLinkData);
            Assert.True(readMembers.IncludeTags);
            Assert.Equal(new[] { "usrEmail" }, readMembers.DefinitionNames);
            Assert.Equal("pt", readMembers.ChildObjectTypes[0].ObjectType);
            Assert.True(readMembers.ChildObjectTypes[0].ExcludeRelatedObjects);
            // The child's limit is not asserted directly; equal XML texts cover it along with
            // everything else.
            Assert.Equal(query.ToXml(), read.ToXml());
        }
    }
}
