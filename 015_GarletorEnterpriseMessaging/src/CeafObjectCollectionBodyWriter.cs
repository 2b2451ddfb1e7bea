using System.IO;
using System.ServiceModel.Channels;
using System.Xml;
using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.Messaging
{
    /// <summary>
    /// Writes an object collection as a message body in its own data XML: either a collection
    /// written with the given serialization options, or data XML text as it stands.
    /// </summary>
    public class CeafObjectCollectionBodyWriter : BodyWriter
    {
        private readonly ICeafObjectCollection _collection;
        private readonly CeafSerializationOptions _options;
        private readonly string _objectXml;

        public CeafObjectCollectionBodyWriter(ICeafObjectCollection collection, CeafSerializationOptions options)
            : base(true)
        {
            _collection = collection;
            _options = options;
        }

        public CeafObjectCollectionBodyWriter(string objectXml)
            : base(true)
        {
            _objectXml = objectXml;
        }

        protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
        {
            if (_collection != null)
            {
                _collection.WriteXml(writer, _options);
                return;
            }
            using (XmlReader reader = XmlReader.Create(new StringReader(_objectXml)))
            {
                reader.MoveToContent();
                writer.WriteNode(reader, true);
            }
        }
    }
}
