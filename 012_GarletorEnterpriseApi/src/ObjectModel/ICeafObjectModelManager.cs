/*
 * Factory for ICeafObjectCollection that builds an empty collection, one given an int size, or one
 * read from XML supplied as an XmlDocument, Stream, string, WCF Message or XmlReader.
 */
using System.IO;
using System.ServiceModel.Channels;
using System.Xml;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafObjectModelManager
    {
        ICeafObjectCollection CreateCeafObjectCollection();
        ICeafObjectCollection CreateCeafObjectCollection(int size);
        ICeafObjectCollection CreateCeafObjectCollection(XmlDocument ceafObjectXmlDoc);
        ICeafObjectCollection CreateCeafObjectCollection(Stream ceafObjectXmlStream);
        /// <summary>
        /// This string overload takes XML text, not an object type name.
        /// </summary>
        ICeafObjectCollection CreateCeafObjectCollection(string ceafObjectXml);
        ICeafObjectCollection CreateCeafObjectCollection(Message message);
        ICeafObjectCollection CreateCeafObjectCollection(XmlReader reader);
    }
}
