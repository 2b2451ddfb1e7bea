/*
 * Abstract base for clients that carry a GARLETORServiceType, which is set through the protected
 * constructor or by derived classes.
 */
using System.ServiceModel;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Providers.Client
{
  public abstract class PlatformClient
  {
    /// <summary>
    /// This constructor leaves ServiceType at its default enum value.
    /// </summary>
    protected PlatformClient() { }

    protected PlatformClient( GARLETORServiceType type )
    {
      ServiceType = type;
    }

    public GARLETORServiceType ServiceType { get; protected set; }

    protected TResult Query<TResult, TInput>( string handlerName, TInput input )
    {
      return default( TResult );
    }
  }
}
