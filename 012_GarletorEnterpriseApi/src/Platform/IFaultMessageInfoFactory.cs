/*
 * Maps an Exception to an IFaultMessageInfo from which a typed fault can be built.
 */
namespace Garletor.Enterprise.Api.Platform
{
    using System;

    public interface IFaultMessageInfoFactory
    {
        IFaultMessageInfo Create(Exception ex);
    }
}
