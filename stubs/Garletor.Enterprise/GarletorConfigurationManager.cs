// Stand-in for the enterprise platform's configuration library (Garletor.Enterprise.Configuration):
// the business settings, read from the section "garletor.business" of the application's config file:
//   <section name="garletor.business" type="System.Configuration.NameValueSectionHandler" />
//   <garletor.business><add key="CeafData.xsd" value="GarletorEnterpriseObjectModel" /></garletor.business>
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;

namespace Garletor.Enterprise.Configuration
{
    public static class GarletorConfigurationManager
    {
        public const string BusinessSectionName = "garletor.business";

        /// <summary>Reads a business setting; false when the config file has none of that name.</summary>
        public static bool GetBusinessSetting<T>(string name, out T value)
        {
            var section = ConfigurationManager.GetSection(BusinessSectionName) as NameValueCollection;
            string text = section == null ? null : section[name];
            if (text == null)
            {
                value = default(T);
                return false;
            }
            value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
            return true;
        }
    }
}
