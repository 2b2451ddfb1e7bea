/*
 * Adds a string text identifier, unlike ILocalizedItem's int LocalTextId.
 */
namespace Garletor.Enterprise.Api.ObjectModel.InstanceParameters
{
    public interface IParameterDefinition : IParameterBase
    {
        string LocalTextIdentifier { get; set; }
    }
}
