/*
 * Turns rows from a DbDataReader into either XML nodes or object-model objects. A manager first
 * creates a table handler for a reader. Each of the handler's two methods then takes the reader
 * again, plus a map keyed by int that the caller supplies.
 */
namespace Garletor.Enterprise.Api.ObjectModel
{
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Xml;

    public interface ICeafDataManager
    {                                                                                                     
        ICeafDataTableHandler CreateDataTableHandler(DbDataReader reader);
    }

    public interface ICeafDataTableHandler
    {
        void ToXml(DbDataReader reader, XmlDocument genericXmlDoc, Dictionary<int, XmlNode> objectMap, XmlNamespaceManager nsmgr);
        void ToObjectModel(DbDataReader reader, ICeafObjectCollection collection, Dictionary<int, ICeafObject> objectMap);
    }
}
