namespace BelroTec.Security
{
    /// <summary>
    /// Class for configuring the use of the end point behavior.
    /// </summary>
    public class GarletorIdentitySingleUserClientBehaviourExtensionElement 
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GarletorIdentitySingleUserClientBehaviourExtensionElement() { }

    }
}
