// Stand-in for the platform library BelroTec.Configuration: the platform's settings, read from the
// application's config file, and the lookup of service contract assemblies.
using System;
using System.Configuration;
using System.Reflection;

namespace BelroTec.Configuration
{
    /// <summary>
    /// The platform's settings. The runtime section is read from the section "belroTec.runtime"
    /// of the application's config file, declared with the type
    /// "BelroTec.Configuration.RuntimeSection, BelroTec"; it is null when the file has none.
    /// </summary>
    public static class BelroTecConfiguration
    {
        public const string RuntimeSectionName = "belroTec.runtime";

        public static RuntimeSection RuntimeSection
        {
            get { return ConfigurationManager.GetSection(RuntimeSectionName) as RuntimeSection; }
        }
    }

    /// <summary>The runtime section: &lt;belroTec.runtime&gt;&lt;authentication .../&gt;&lt;security .../&gt;&lt;/belroTec.runtime&gt;.</summary>
    public class RuntimeSection : ConfigurationSection
    {
        [ConfigurationProperty("authentication")]
        public AuthenticationElement AuthenticationElement
        {
            get { return (AuthenticationElement)this["authentication"]; }
        }

        [ConfigurationProperty("security")]
        public SecurityElement SecurityElement
        {
            get { return (SecurityElement)this["security"]; }
        }
    }

    /// <summary>
    /// &lt;security identityMode="..."/&gt;: whether a client keeps the user's principal on its thread
    /// (ClientIdentityManageHandle) or bound to each service address (the default).
    /// </summary>
    public class SecurityElement : ConfigurationElement
    {
        public enum GarletorSecurityMode
        {
            ServiceIdentityManageHandle,
            ClientIdentityManageHandle
        }

        [ConfigurationProperty("identityMode", DefaultValue = GarletorSecurityMode.ServiceIdentityManageHandle)]
        public GarletorSecurityMode IdentityMode
        {
            get { return (GarletorSecurityMode)this["identityMode"]; }
        }
    }

    /// <summary>The ticket algorithms and keys (keys in base 64).</summary>
    public class AuthenticationElement : ConfigurationElement
    {
        [ConfigurationProperty("encryptionAlgorithm")]
        public string EncryptionAlgorithm
        {
            get { return (string)this["encryptionAlgorithm"]; }
        }

        [ConfigurationProperty("hashAlgorithm")]
        public string HashAlgorithm
        {
            get { return (string)this["hashAlgorithm"]; }
        }

        [ConfigurationProperty("validationKey")]
        public string ValidationKey
        {
            get { return (string)this["validationKey"]; }
        }

        [ConfigurationProperty("encryptionKey")]
        public string EncryptionKey
        {
            get { return (string)this["encryptionKey"]; }
        }
    }

    /// <summary>Reads the service settings.</summary>
    public static class ServiceConfigurationReader
    {
        /// <summary>The loaded assembly that holds the type with the given full name.</summary>
        public static Assembly GetAssemblyForTypeName(string typeName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GetType(typeName, false, true) != null)
                {
                    return assembly;
                }
            }
            throw new TypeLoadException(typeName);
        }
    }
}
