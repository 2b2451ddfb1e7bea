using System;
using System.IO;
using System.Xml;
using System.ServiceModel.Channels;

using Garletor.Enterprise.Api.ObjectModel;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// Factory for object collections; every overload hands back a new, independent collection, so
    /// callers never share state through this manager.
    /// </summary>
    public class CeafObjectModelManager : ICeafObjectModelManager
    {
        #region ICeafObjectModelManager Interface Implementation

        /// <summary>
        /// Create a CEAF object collection.
        /// </summary>
        public ICeafObjectCollection CreateCeafObjectCollection()
        {
            return new CeafObjectCollection();
        }

        /// <summary>
        /// The size is passed to the collection constructor unchecked here; any range rule belongs
        /// to that constructor.
        /// </summary>
        public ICeafObjectCollection CreateCeafObjectCollection(int size)
        {
            return new CeafObjectCollection(size);
        }

        public ICeafObjectCollection CreateCeafObjectCollection(XmlDocument ceafObjectXmlDoc)
        {
            return new CeafObjectCollection(ceafObjectXmlDoc);
        }

        public ICeafObjectCollection CreateCeafObjectCollection(Stream ceafObjectXmlStream)
        {
            return new CeafObjectCollection(ceafObjectXmlStream);
        }

        public ICeafObjectCollection CreateCeafObjectCollection(string ceafObjectXml)
        {
            return new CeafObjectCollection(ceafObjectXml);
        }

        /// <summary>
        /// Create a CEAF object collection from a CEAF XML stream.
        /// </summary>
        /// <param name="reader">The XmlReader to be used in creating the ICeafObjectCollection.</param>
        /// <returns>A new instance of a CeafObjectCollection.</returns>
        public ICeafObjectCollection CreateCeafObjectCollection(XmlReader reader)
        {
            if (reader == null) {
                throw new ArgumentNullException("reader");
            }

            // The collection starts empty and is filled by reading the current position of the
            // reader, which this method leaves advanced.
            CeafObjectCollection ceafObjectCollection = new CeafObjectCollection();
            ceafObjectCollection.ReadXml(reader);

            return ceafObjectCollection;
        }

        /// <summary>
        /// Create a CEAF object collection from a Message object.
        /// </summary>
        /// <param name="message">The Message object created from a CEAF XML stream.</param>
        /// <returns>A new instance of a CeafObjectCollection.</returns>
        public ICeafObjectCollection CreateCeafObjectCollection(Message message)
        {
            if (message == null) {
                throw new ArgumentNullException("message");
            }

            // A fault message carries a fault body rather than object XML, so reading it as a
            // collection would fail or give wrong data.
            if (message.IsFault) {
                throw new InvalidOperationException("Message IsFault.");
            }

            // The body reader comes from the message; a message body can be read only once, so the
            // message is used up after this call.
            return CreateCeafObjectCollection(message.GetReaderAtBodyContents());
        }

        #endregion
    }
}
