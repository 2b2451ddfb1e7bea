/*
 * Declares a class holding only an empty public parameterless constructor.
 */
using System.ServiceModel;
using Garletor.Enterprise.Api.Connection;

namespace Garletor.Enterprise.Providers.Client
{
  public class PlatformHostingClient
  {
    public PlatformHostingClient()
    {
    }
  }
}
