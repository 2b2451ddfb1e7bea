using Garletor.Enterprise.Api.ObjectModel;
using BelroTec.Api.Security;

namespace Garletor.Enterprise.Api.Client
{
    /// <summary>
    /// Defines a business object which is built on a proxy entity.
    /// </summary>
    public interface IBusinessObjectProxy<T> : IBusinessObject, ISecurityEntity 
        where T : ICeafObjectProxy
    {
        /// <summary>
        /// The typed proxy entity behind the business object.
        /// </summary>
        T Entity { get; set; }
    }
}
