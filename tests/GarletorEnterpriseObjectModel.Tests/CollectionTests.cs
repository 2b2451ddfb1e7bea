/*
 * Exercises the object model's XML handling. Objects and metadata definitions created in a
 * collection are written with ToXml, rebuilt through the manager, and compared both by value and
 * by writing them again. Other tests read a tag inserted into written XML, load an object into an
 * empty proxy, turn a data-reader row into an Object element, and validate collection XML against
 * the data schema.
 */
using System;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using System.Xml.Schema;
using Garletor.Enterprise.ObjectModel;
using Xunit;

namespace GarletorEnterpriseObjectModel.Tests
{
    public class CollectionTests
    {
        [Fact]
        public void CollectionIsWrittenToXmlAndReadBack()
        {
            ICeafObjectModelManager manager = CeafManagers.ObjectModelManager;
            ICeafObjectCollection collection = manager.CreateCeafObjectCollection();
            // Each property below has a different type and is read back through its matching
            // getter, so a value that changes type in the XML fails here.
            ICeafObject doc = collection.CreateObject("doc", true, true);
            doc.ParentGuid = Guid.NewGuid();
            doc.OrganizationGuid = Guid.NewGuid();
            doc.SetProperty("docTitle", "Report");
            doc.SetProperty("docPages", 12);
            doc.SetProperty("docFinal", true);
            doc.SetProperty("docDate", new DateTime(2009, 3, 5, 14, 7, 9));
            doc.SetProperty("docCost", 3.25m);

            string xml = collection.ToXml();
            ICeafObjectCollection read = manager.CreateCeafObjectCollection(xml);

            ICeafObject copy = read.GetObject(doc.UniqueId);
            Assert.Equal("Report", copy.GetString("docTitle"));
            Assert.Equal(12, copy.GetInt32("docPages"));
            Assert.True(copy.GetBit("docFinal"));
            Assert.Equal(new DateTime(2009, 3, 5, 14, 7, 9), copy.GetDateTime("docDate"));
            Assert.Equal(3.25m, copy.GetDecimal("docCost"));
            Assert.Equal(doc.ParentGuid, copy.ParentGuid);
            // Writing the rebuilt collection must give the same text, so element order and value
            // formats are stable.
            Assert.Equal(xml, read.ToXml());
        }

        [Fact]
        public void ReadOnlyDefinitionStaysReadOnlyThroughXml()
        {
            ICeafObjectCollection collection = CeafManagers.ObjectModelManager.CreateCeafObjectCollection();
            ICeafMetadataDefinition definition = collection.CreateMetadataDefinition(true, true);
            definition.ParentGuid = definition.OrganizationGuid = Guid.NewGuid();
            // Of the flags, only the seventh argument is true, and IsReadOnly must still be set
            // after the round trip.
            definition.InitializeMetadataDefinition("docTitle", MetadataDefinitionType.String, 3, null, null, null, true, null, null, null);

            string xml = collection.ToXml();
            ICeafObjectCollection read = CeafManagers.ObjectModelManager.CreateCeafObjectCollection(xml);

            Assert.True(read.GetMetadataDefinition(definition.UniqueId).IsReadOnly);
            Assert.Equal(xml, read.ToXml());
        }

        [Fact]
        public void TagIsReadWithItsTextAndCount()
        {
            ICeafObjectCollection collection = CeafManagers.ObjectModelManager.CreateCeafObjectCollection();
            ICeafObject doc = collection.CreateObject("doc", true, true);
            doc.ParentGuid = doc.OrganizationGuid = Guid.NewGuid();
            doc.SetProperty("docTitle", "Report");
            // The tag is inserted by text replacement just before the closing Object tag, in the
            // data namespace, so the reader meets it as an ordinary child of the object.
            string xml = collection.ToXml().Replace("</Object>",
                "<Tag xmlns=\"http://schemas.garletor.com/2008/CeafData\" value=\"urgent\" count=\"3\" /></Object>");

            ICeafTag tag = CeafManagers.ObjectModelManager.CreateCeafObjectCollection(xml).GetObject(doc.UniqueId).TagItems[0];
            Assert.Equal("urgent", tag.Value);
            Assert.Equal(3, tag.Count);
        }

        [Fact]
        public void ProxyWithNoObjectYetReadsTheObjectXml()
        {
            ICeafObject doc = CeafManagers.ObjectModelManager.CreateCeafObjectCollection().CreateObject("doc", true, true);
            doc.ParentGuid = doc.OrganizationGuid = Guid.NewGuid();
            doc.SetProperty("docTitle", "Report");
            // The proxy starts with only its type name. ReadXml must fill both its UniqueId and
            // its CurrentObject from the object's own XML stream.
            var proxy = new CeafObjectProxy("doc");

            proxy.ReadXml(System.Xml.XmlReader.Create(doc.ToMemoryStream()));

            Assert.Equal(doc.UniqueId, proxy.UniqueId);
            Assert.Equal("Report", proxy.CurrentObject.GetString("docTitle"));
        }

        [Fact]
        public void ObjectRowWithFlagsStoredFalseIsNotMarkedPrivateStaticOrPending()
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("Object:id", typeof(int));
            table.Columns.Add("private", typeof(bool));
            table.Columns.Add("static", typeof(bool));
            table.Columns.Add("pending", typeof(bool));
            // Only pending is true, and the expected element has just the id and pending
            // attributes, so flags stored false write no attribute at all. Two readers are taken
            // from the table: one builds the handler and the other is written.
            table.Rows.Add(1, false, false, true);
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml("<Data />");

            new CeafCoreDataManager().CreateDataTableHandler(table.CreateDataReader())
                .ToXml(table.CreateDataReader(), doc, new System.Collections.Generic.Dictionary<int, System.Xml.XmlNode>(), null);

            Assert.Equal("<Data><Object id=\"1\" pending=\"1\" xmlns=\"http://schemas.garletor.com/2008/CeafData\" /></Data>", doc.OuterXml);
        }

        [Fact]
        public void CollectionXmlIsCheckedAgainstTheDataSchema()
        {
            ICeafObjectCollection collection = CeafManagers.ObjectModelManager.CreateCeafObjectCollection();
            ICeafObject doc = collection.CreateObject("doc", true, true);
            doc.ParentGuid = doc.OrganizationGuid = Guid.NewGuid();
            doc.SetProperty("docTitle", "Report");

            // Valid collection XML returns a non-null result, while an Object element carrying
            // only objType fails the schema and throws.
            Assert.NotNull(CeafGenericXmlUtil.ValidateGenericObjectData(collection.ToXml()));
            Assert.Throws<XmlSchemaValidationException>(() => CeafGenericXmlUtil.ValidateGenericObjectData(
                "<Data xmlns=\"http://schemas.garletor.com/2008/CeafData\"><Object objType=\"doc\" /></Data>"));
        }
    }
}
