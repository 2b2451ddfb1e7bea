/*
 * Resolves schema references during XML processing by looking up the last segment of the requested
 * URI as a business configuration setting. When a setting exists, its value names an assembly, and
 * the schema is returned from that assembly's embedded resources. Otherwise resolution falls back
 * to the standard URL resolver.
 */
using System;
using log4net;
using System.Globalization;
using System.Reflection;
using System.Xml;
using Garletor.Enterprise.Configuration;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// A local instance of CeafClient.SchemaResolver class.
    /// </summary>
    internal class CeafSchemaResolver : XmlUrlResolver
    {
        private ILog _log = LogManager.GetLogger(typeof(CeafSchemaResolver));

        #region ctors

        /// <summary>
        /// Default ctor.
        /// </summary>
        public CeafSchemaResolver() : base() { }

        #endregion

        #region Public Methods

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            _log.DebugFormat("Resolving {0}", absoluteUri.ToString());
            // Only the final path segment is used. For a URI ending in /x/object.xsd the resource
            // is object.xsd, and with an assembly named Lib.Core the stream requested is
            // Lib.Core.Schemas.object.xsd.
            string resource = absoluteUri.Segments[absoluteUri.Segments.Length - 1];
            string assemblyName;
            if (GarletorConfigurationManager.GetBusinessSetting(resource, out assemblyName))
            {
                Assembly asm = Assembly.Load(assemblyName);
                if (asm == null)
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                        "Failed to load {0}", assemblyName));
                }

                _log.DebugFormat("Loading Resource {0}.Schemas.{1}", asm.GetName().Name, resource);
                return asm.GetManifestResourceStream(
                    string.Format(CultureInfo.InvariantCulture, "{0}.Schemas.{1}", asm.GetName().Name, resource));
            }
            else
            {
                return base.GetEntity(absoluteUri, role, ofObjectToReturn);
            }
        }

        #endregion
    }
}
