namespace Garletor.Enterprise.Api.ObjectModel.InstanceParameters
{
    /// <summary>
    /// A named instance parameter with its value.
    /// </summary>
    public interface IParameter : IParameterBase
    {
    }
}
