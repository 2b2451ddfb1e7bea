// Stand-in for the platform library BelroTec.Utilities: XML serialization helpers and a dictionary
// of keyed items that serializes itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BelroTec.Utilities
{
    /// <summary>
    /// XML round trips through strings: a type that implements IXmlSerializable (public or not)
    /// writes and reads its own element; any other type goes through XmlSerializer.
    /// </summary>
    public static class XmlUtil
    {
        public static string Serialize<T>(T value)
        {
            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                var serializable = value as IXmlSerializable;
                if (serializable != null)
                {
                    serializable.WriteXml(writer);
                }
                else
                {
                    new XmlSerializer(value == null ? typeof(T) : value.GetType()).Serialize(writer, value);
                }
            }
            return sb.ToString();
        }

        public static T Deserialize<T>(string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                if (typeof(IXmlSerializable).IsAssignableFrom(typeof(T)))
                {
                    var value = (T)Activator.CreateInstance(typeof(T), true);
                    ((IXmlSerializable)value).ReadXml(reader);
                    return value;
                }
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }

    /// <summary>An item that carries its own key.</summary>
    public interface IKeyedItem<TKey>
    {
        TKey Key { get; }
    }

    /// <summary>
    /// A dictionary of keyed items, written as &lt;rootName&gt; with one element per item (the
    /// item writes its own element, named itemName).
    /// </summary>
    public class XmlSerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
        where TValue : IKeyedItem<TKey>, IXmlSerializable, new()
    {
        private readonly string _rootName;
        private readonly string _itemName;

        public XmlSerializableDictionary(string rootName, string itemName)
        {
            _rootName = rootName;
            _itemName = itemName;
        }

        public XmlSerializableDictionary(string rootName, string itemName, int size)
            : base(size)
        {
            _rootName = rootName;
            _itemName = itemName;
        }

        public XmlSerializableDictionary(XmlReader reader, string rootName, string itemName)
            : this(rootName, itemName)
        {
            ReadXml(reader);
        }

        public void Add(TValue item)
        {
            Add(item.Key, item);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>Reads the items below the current element (the root or the serializer's element).</summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            int depth = reader.Depth;
            reader.Read();
            while (!reader.EOF && reader.Depth > depth)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _rootName && reader.Depth == depth + 1 && !reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == _itemName)
                {
                    var item = new TValue();
                    using (var subtree = reader.ReadSubtree())
                    {
                        subtree.MoveToContent();
                        item.ReadXml(subtree);
                    }
                    reader.Read();
                    Add(item);
                }
                else
                {
                    reader.Read();
                }
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
            {
                reader.Read();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(_rootName);
            foreach (TValue item in Values)
            {
                item.WriteXml(writer);
            }
            writer.WriteEndElement();
        }
    }
}

namespace BelroTec.Utilities
{
    /// <summary>A dictionary that several threads may use at once.</summary>
    public class SynchronisedGenericDictionary<TKey, TValue> : System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue>
    {
    }
}
