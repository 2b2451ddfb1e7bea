/*
 * Lists the service endpoints declared in the application's own configuration file by reading that
 * file as XML. Each endpoint under the services section becomes a ServiceEndpointInfo, except
 * those for the IDiscoveryService contract itself and those missing a name, address or contract.
 * The transfer mode starts as Buffered and is replaced when the matching binding configuration
 * gives one.
 */
using System.Collections.Generic;
using System.Xml;
using System.ServiceModel;
using Garletor.Enterprise.Api.Services;
using Garletor.Enterprise.Api.DataContract.Platform;
using System;

namespace Garletor.Enterprise.Providers
{
	/// <summary>
	/// Enterprise Discovery Service Provider
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	internal class DiscoveryService : IDiscoveryService
	{
		/// <summary>
		/// Gets the endpoints for all services listed in the configuration which are not the Discovery Service
		/// </summary>
		public List<ServiceEndpointInfo> GetServiceEndpoints()
		{
			var endpoints = new List<ServiceEndpointInfo>();

			var configDoc = new XmlDocument();
			// The file is read from disk on each call, and no result is kept between calls.
			configDoc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

			var nodeList = configDoc.SelectNodes("/configuration/system.serviceModel/services/service/endpoint");

			foreach (XmlNode serviceto in nodeList)
			{
				var contractType = _getAttributeValue(serviceto, "contract");
				if (contractType == typeof(IDiscoveryService).FullName)
				{
					continue;
				}

				var endpointConfigName = _getAttributeValue(serviceto, "name");
				var addressValue = _getAttributeValue(serviceto, "address");
				var bindingValue = _getAttributeValue(serviceto, "binding");
				var bindingConfigNameValue = _getAttributeValue(serviceto, "bindingConfiguration");
				var serviceTransferMode = TransferMode.Buffered;

				if (string.IsNullOrEmpty(endpointConfigName) || string.IsNullOrEmpty(addressValue) || string.IsNullOrEmpty(contractType))
				{
					continue;
				}

				// For binding "basicHttpBinding" and bindingConfiguration "Streamed", this selects
				// the binding element named "Streamed" under bindings/basicHttpBinding.
				var bindingNode = configDoc.SelectSingleNode("/configuration/system.serviceModel/bindings/" + bindingValue + "/binding[@name=\"" + bindingConfigNameValue + "\"]");
				if (bindingNode != null)
				{
					// Only direct child elements are searched, and the first child carrying a
					// transferMode attribute is used.
					var transferModeNode = bindingNode.SelectSingleNode("*[@transferMode]");
					if (transferModeNode != null)
					{
						// The match ignores case, and an unknown value makes Enum.Parse throw,
						// which ends the whole call.
						serviceTransferMode = (TransferMode) Enum.Parse(typeof (TransferMode), transferModeNode.Attributes["transferMode"].Value, true);
					}
				}

				// The Uri constructor throws for a relative address, so endpoint addresses must be
				// absolute.
				var endPoint = new ServiceEndpointInfo(endpointConfigName, new Uri(addressValue), serviceTransferMode, contractType);

				endpoints.Add(endPoint);
			}

			return endpoints;
		}

		private static string _getAttributeValue(XmlNode node, string attributeName)
		{
			// A missing attribute yields null, which the IsNullOrEmpty check above treats as
			// absent.
			var attr = node.Attributes[attributeName];
			if (attr == null)
			{
				return null;
			}
			return attr.Value;
		}
	}
}
