using System;
using System.ServiceModel.Configuration;

namespace BelroTec.Security
{
    /// <summary>
    /// Class for configuring the use of the end point behavior.
    /// </summary>
    public class GarletorIdentityClientBehaviourExtensionElement : BehaviorExtensionElement
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GarletorIdentityClientBehaviourExtensionElement() { }

        /// <summary>
        /// BehaviorType.
        /// </summary>
        public override Type BehaviorType
        {
            get
            {
                // Configuration resolves the behaviour through this type. CreateBehavior returns a
                // new instance of the same type.
                return typeof(GarletorIdentityClientEndpointBehavior);
            }
        }

        /// <summary>
        /// Create endpoint behavior.
        /// </summary>
        /// <returns>GarletorIdentityClientEndpointBehavior</returns>
        protected override object CreateBehavior()
        {
            return new GarletorIdentityClientEndpointBehavior();
        }
    }
}
