/*
 * A query object type that adds filters to the base members; RemoveFilter reports success as a
 * bool.
 */
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafObjectType : ICeafObjectTypeBase, IXmlSerializable
    {
        void AddFilter(ICeafQueryFilterBase filter);
        bool RemoveFilter(ICeafQueryFilterBase filter);
    }
}
