using System;
using System.Runtime.Serialization;

using Garletor.Enterprise.Api.Entities.Platform;
using Garletor.Enterprise.Api.Platform;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.Enterprise.Api.DataContract.Platform
{
	[DataContract(Name="ServicePoolEntry",Namespace="http://schemas.garletor.com/2008/platform")]
	public class ServicePoolEntry : SystemEntity, IServicePoolEntry
	{
		public ServicePoolEntry(){
			
		}

		public ServicePoolEntry(Guid servicePoolEntryGuid) : base (servicePoolEntryGuid){
			
		}

		[DataMember] 
		public Guid? ServiceMachineApplicationGuid {
			get;set;	
		}

		[DataMember] 
		public Guid? ClientMachineApplicationGuid {
			get;set;	
		}

		[DataMember] 
		public GARLETORServiceType? GarletorServiceType {
			get;set;	
		}

		[DataMember] 
		public string ClientEndpointName {
			get;set;	
		}

		[DataMember] 
		public string ClientEndpointContract {
			get;set;	
		}

		[DataMember] 
		public Uri ClientEndpointAddress {
			get;set;	
		}

		[DataMember] 
		public string ResponseEndpointName {
			get;set;	
		}

		[DataMember] 
		public string ResponseEndpointContract {
			get;set;	
		}

		[DataMember] 
		public Uri ResponseEndpointAddress {
			get;set;	
		}

        /// <summary>
        /// Determines whether [is client contract equal to] [the specified contract type].
        /// </summary>
        /// <param name="contractType">Type of the contract.</param>
        /// <returns>
        /// 	<c>true</c> if [is client contract equal to] [the specified contract type]; otherwise, <c>false</c>.
        /// </returns>
        public bool ClientContractEquals(string contractType) {
            // A null on only one side counts as not equal.
            if(ClientEndpointContract == null && contractType != null) {
                return false;
            } else if(ClientEndpointContract != null && contractType == null) {
                return false;
            } else if(ClientEndpointContract == null && contractType == null) {
                // Two nulls throw instead of returning true, so callers must make sure at least
                // one side is set.
                throw new InvalidOperationException("Cannot compare null with null.");
            } else {
                // Contract names are compared without regard to case.
                return ClientEndpointContract.Equals(contractType, StringComparison.OrdinalIgnoreCase);
            }
        }

		/// <summary>
		/// Determines whether [is client contract equal to] [the specified contract type].
		/// </summary>
		/// <param name="contractType">Type of the contract.</param>
		/// <returns>
		/// 	<c>true</c> if [is client contract equal to] [the specified contract type]; otherwise, <c>false</c>.
		/// </returns>
		public bool ClientContractEquals(Type contractType) {
			// These null rules match the string overload, so both overloads behave the same on
			// missing values.
			if (ClientEndpointContract == null && contractType != null) {
				return false;
			} else if (ClientEndpointContract != null && contractType == null) {
				return false;
			} else if (ClientEndpointContract == null && contractType == null) {
				throw new InvalidOperationException("Cannot compare null with null.");
			} else {
				// The type is matched by its full name, namespace included, so a short type name
				// stored in ClientEndpointContract never matches.
				return ClientContractEquals(contractType.FullName);
			}
		}

    }
}
