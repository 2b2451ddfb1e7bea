using System.Xml;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Base interface for all setting objects loaded from and saved to XML
    /// </summary>
    public interface IBaseSetup
    {
        /// <summary>
        /// Every setup type reads and writes its own XML through these two methods.
        /// </summary>
        bool Load(XmlTextReader xmlTextReader);

        bool Save(XmlTextWriter xmlTextWriter);
    }
}
