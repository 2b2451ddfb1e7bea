/*
 * A Ceaf proxy and custom data entity that wraps a PersistentObject T (which must have a
 * parameterless constructor), set via SetTMObject, and serializes as XML.
 */
using LPCore = Garletor.LanguagePlatform.Core;
namespace Garletor.TMServer.Entities
{
    public interface ITMObjectContext<T> : Garletor.Enterprise.Api.ObjectModel.ICeafObjectProxy, BelroTec.Api.Data.ICustomDataEntity, System.Xml.Serialization.IXmlSerializable where T : LPCore.PersistentObject, new()
    {
        void SetTMObject(T tmObject);
        bool UseCustomSerialization { get; set; }
    }
}
