/*
 * Loads XSD schemas and XSLT stylesheets embedded as assembly manifest resources, caches them by
 * name in two lazily created static dictionaries, and uses them to validate XML strings and files.
 * For each name, a configuration business setting holds the assembly to load; schemas come from
 * the resource "{assembly name}.Schemas.{name}", while stylesheets use the name itself as the
 * resource name. Validating readers built from the cached schemas feed XPathDocument or
 * XmlDocument, so schema errors surface as exceptions while the input is read.
 * BuildNavigationStructureXml separately turns a DbDataReader of up to three result sets into a
 * Data/Node/Param tree, and the two Select methods find object nodes in CEAF data by upper-case
 * guid through XPath.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.IO;
using System.Reflection;
using System.Globalization;
using Garletor.Enterprise.Configuration;
using System.Data.Common;
using log4net;

namespace Garletor.Enterprise.ObjectModel
{
    /// <summary>
    /// Static class that provides common methods for working with Generic XMLs when working than CEAF data.
    /// </summary>
    public static class CeafGenericXmlUtil
    {
        /// <summary>
        /// Keyed by the configuration name passed to GetCachedXsd; once a name is cached, later
        /// requests for it skip the configuration lookup and the assembly load.
        /// </summary>
        private static IDictionary<string, XmlSchema> _xsdCache;
        /// <summary>
        /// Keyed by stylesheet name and filled only by GetCachedXslt.
        /// </summary>
        private static IDictionary<string, XslCompiledTransform> _xsltCache;
        /// <summary>
        /// Receives schema-read errors from _onSchemaReadError and validation failures from the two
        /// Validate methods.
        /// </summary>
        private static ILog _log = LogManager.GetLogger(typeof(CeafGenericXmlUtil));

        /// <summary>
        /// Gets the cached XSD for which to perform validation XML data
        /// </summary>
        public static IDictionary<string, XmlSchema> XsdCache
        {
            get
            {
                // The dictionary is created on the first read of this property, not at type load,
                // so code must reach it through XsdCache rather than the field.
                if (_xsdCache == null)
                {
                    _xsdCache = new BelroTec.Utilities.SynchronisedGenericDictionary<string, XmlSchema>();
                }
                return _xsdCache;
            }
        }

        /// <summary>
        /// Gets the cached XSLTs for which to perform XML data transformations
        /// </summary>
        public static IDictionary<string, XslCompiledTransform> XsltCache
        {
            get
            {
                // Created on first access; GetCachedXslt relies on this before it touches
                // _xsltCache directly.
                if (_xsltCache == null)
                {
                    _xsltCache = new BelroTec.Utilities.SynchronisedGenericDictionary<string, XslCompiledTransform>();
                }
                return _xsltCache;
            }
        }

        /// <summary>
        /// Creates an XmlReader for performing validation of XML data
        /// </summary>
        /// <param name="xmlData">Valid XML data to validate</param>
        /// <param name="xsdName">Name of the cached XSD define in the app.config that identifies the resource to load</param>
        /// <returns><see cref="XmlReader"/> for performing validation.</returns>
        public static XmlReader CreateValidatingReader(string xmlData, string xsdName)
        {
            // An empty string is rejected the same way as null, with ArgumentNullException.
            if (string.IsNullOrEmpty(xmlData))
            {
                throw new ArgumentNullException("xmlData");
            }
            // Nothing is validated here: because the settings carry no ValidationEventHandler,
            // schema violations throw XmlSchemaValidationException only as the caller reads
            // through the returned reader.
            return XmlReader.Create(new StringReader(xmlData), CeafGenericXmlUtil.GetCachedXsd(xsdName));
        }

        /// <summary>
        /// Creates an XmlReader for performing validation of XML data
        /// </summary>
        /// <param name="xmlData">Valid XML data to validate</param>
        /// <param name="xsdNames">Array of cached XSD defined in the app.config that identifies the resource to load</param>
        /// <returns><see cref="XmlReader"/> for performing validation.</returns>
        public static XmlReader CreateValidatingReader(string xmlData, string[] xsdNames)
        {
            if (string.IsNullOrEmpty(xmlData))
            {
                throw new ArgumentNullException("xmlData");
            }
            // Every listed schema goes into one settings object, so the data may use elements from
            // any of them.
            return XmlReader.Create(new StringReader(xmlData), CeafGenericXmlUtil.GetCachedXsd(xsdNames));
        }

        /// <summary>
        /// Gets an <see cref="XmlReaderSettings"/> instance with cached XSD that has been loaded from an assembly resource.
        /// </summary>
        /// <param name="xsdNames">Array of cached XSD defined in the app.config that identifies the resource to load</param>
        public static XmlReaderSettings GetCachedXsd(string[] xsdNames)
        {
            // A null or zero-length array throws ArgumentNullException before any settings are
            // built.
            if (xsdNames == null || xsdNames.Length == 0)
            {
                throw new ArgumentNullException("xsdNames");
            }

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            XmlSchema xsd;
            string assemblyLoadName;
            Assembly assembly;
            foreach (string xsdName in xsdNames)
            {
                xsd = null;
                if (!CeafGenericXmlUtil.XsdCache.ContainsKey(xsdName))
                {
                    // On a cache miss the setting named after the schema must exist, and its value
                    // is the assembly name to load; a missing setting throws
                    // InvalidOperationException naming the schema.
                    if (GarletorConfigurationManager.GetBusinessSetting<string>(xsdName, out assemblyLoadName))
                    {
                        assembly = Assembly.Load(assemblyLoadName);
                        if (assembly == null)
                        {
                            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Failed to load {0}", assemblyLoadName));
                        }
                        // Example: an assembly whose simple name is Data.Lib and the schema name
                        // CeafData.xsd give the resource Data.Lib.Schemas.CeafData.xsd. Passing
                        // _onSchemaReadError makes XmlSchema.Read report schema errors to that
                        // handler instead of throwing.
                        xsd = XmlSchema.Read(assembly.GetManifestResourceStream(string.Format(CultureInfo.InvariantCulture, "{0}.Schemas.{1}", assembly.GetName().Name, xsdName)), _onSchemaReadError);
                        // The schema is cached even when errors were logged while reading it, and
                        // later calls reuse that same object.
                        CeafGenericXmlUtil.XsdCache.Add(xsdName, xsd);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Failed to find {0}", xsdName));
                    }
                }
                else
                {
                    CeafGenericXmlUtil.XsdCache.TryGetValue(xsdName, out xsd);
                }
                // Every requested schema, whether newly read or taken from the cache, joins the
                // same settings, so the reader validates against all of them together.
                settings.Schemas.Add(xsd);
            }

            return settings;
        }

        /// <summary>
        /// Matches the ValidationEventHandler signature and only logs the message, so loading
        /// carries on past schema errors.
        /// </summary>
        private static void _onSchemaReadError(object state, ValidationEventArgs args)
        {
            _log.Error(args.Message);
        }

        /// <summary>
        /// Gets an <see cref="XmlReaderSettings"/> instance with cached XSD that has been loaded from an assembly resource.
        /// </summary>
        /// <param name="xsdName">Name of the cached XSD define in the app.config that identifies the resource to load</param>
        public static XmlReaderSettings GetCachedXsd(string xsdName)
        {
            // Same lookup, resource naming and caching as the array overload, for a single name; a
            // null or empty name throws ArgumentNullException.
            if (string.IsNullOrEmpty(xsdName))
            {
                throw new ArgumentNullException("xsdName");
            }
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            XmlSchema xsd = null;
            if (!CeafGenericXmlUtil.XsdCache.ContainsKey(xsdName))
            {
                string assemblyLoadName;
                if (GarletorConfigurationManager.GetBusinessSetting<string>(xsdName, out assemblyLoadName))
                {
                    Assembly assembly = Assembly.Load(assemblyLoadName);
                    if (assembly == null)
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Failed to load {0}", assemblyLoadName));
                    }

                    xsd = XmlSchema.Read(assembly.GetManifestResourceStream(string.Format(CultureInfo.InvariantCulture, "{0}.Schemas.{1}", assembly.GetName().Name, xsdName)), _onSchemaReadError);
                    CeafGenericXmlUtil.XsdCache.Add(xsdName, xsd);
                }
                else
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Failed to find {0}", xsdName));
                }
            }
            else
            {
                CeafGenericXmlUtil.XsdCache.TryGetValue(xsdName, out xsd);
            }
            settings.Schemas.Add(xsd);

            return settings;
        }

        /// <summary>
        /// Loads and validates the contents of an XML file
        /// </summary>
        /// <param name="fileName">Path to valid XML file</param>
        /// <param name="xsdName">XSD Name to use for validation</param>
        public static XmlDocument LoadAndValidateXml(string fileName, string xsdName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // XmlDocument.Load pulls the whole file through the validating reader, so an invalid
            // file throws during Load and no document is returned; the using block closes the file
            // either way.
            using (XmlReader reader = XmlReader.Create(fileName, CeafGenericXmlUtil.GetCachedXsd(xsdName)))
            {
                xmlDoc.Load(reader);
            }
            return xmlDoc;
        }

        /// <summary>
        /// Loads and validates the contents of an XML file
        /// </summary>
        /// <param name="fileName">Path to valid XML file</param>
        public static XmlDocument LoadAndValidateXml(string fileName)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlReaderSettings settings = new XmlReaderSettings();
            // Assigning the flags replaces the defaults (ProcessIdentityConstraints and
            // AllowXmlAttributes), and with settings.Schemas left empty the schemaLocation hints
            // inside the file, fetched through CeafSchemaResolver, are the only source of schemas.
            settings.ValidationFlags = XmlSchemaValidationFlags.ProcessSchemaLocation;
            settings.ValidationType = ValidationType.Schema;
            settings.XmlResolver = new CeafSchemaResolver();
            using (XmlReader reader = XmlReader.Create(fileName, settings))
            {
                xmlDoc.Load(reader);
            }
            return xmlDoc;
        }

        /// <summary>
        /// Gets a cached XSLT and loads it into memory
        /// </summary>
        /// <param name="xsltName">The validated name (case-sensitive) of XSLT to retrieve</param>
        /// <returns><see cref="XslCompiledTransform"/> instance.</returns>
        public static XslCompiledTransform GetCachedXslt(string xsltName)
        {
            // Null or empty names throw ArgumentNullException.
            if (string.IsNullOrEmpty(xsltName))
            {
                throw new ArgumentNullException("xsltName");
            }

            XslCompiledTransform xsl = null;

            if (!CeafGenericXmlUtil.XsltCache.ContainsKey(xsltName))
            {
                string assemblyLoadName;
                // Same configuration lookup as the schema loaders: the setting named after the
                // stylesheet holds the assembly name.
                if (GarletorConfigurationManager.GetBusinessSetting<string>(xsltName, out assemblyLoadName))
                {
                    Assembly assembly = Assembly.Load(assemblyLoadName);
                    if (assembly == null)
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Failed to load {0}", assemblyLoadName));
                    }

                    xsl = new XslCompiledTransform();
                    // Unlike schemas, the stylesheet's resource name is the configured name
                    // itself, with no assembly or Schemas prefix.
                    using (XmlReader xslReader = XmlReader.Create(assembly.GetManifestResourceStream(xsltName)))
                    {
                        xsl.Load(xslReader);
                    }
                    // _xsltCache is already non-null here because the XsltCache getter ran in the
                    // ContainsKey check above.
                    _xsltCache.Add(xsltName, xsl);
                }
                else
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Failed to find {0}", xsltName));
                }
            }
            else
            {
                _xsltCache.TryGetValue(xsltName, out xsl);
            }

            return xsl;
        }

        /// <summary>
        /// Builds an X-Ceaf Generic XML document from the specified <see cref="DbDataReader"/>
        /// </summary>
        /// <param name="reader">Valid <see cref="DbDataReader"/> from a CEAF Navigation request.</param>
        /// <returns><see cref="XmlDocument"/> constructed from the <see cref="DbDataReader"/></returns>
        public static XmlDocument BuildNavigationStructureXml(DbDataReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            int n;

            // Result sets are read in order: the first sets attributes on the root Data element,
            // the second adds Node elements, the third adds Param elements to existing nodes, and
            // any fourth throws. nodeDict maps each node id to its element so that later rows can
            // find their parent.
            XmlDocument xmlDoc = new XmlDocument();
            Dictionary<int, XmlNode> nodeDict = new Dictionary<int, XmlNode>(10);
            XmlElement dataElem = xmlDoc.CreateElement("Data");
            XmlNode parentNode = null;
            XmlElement nodeElem = null;
            int nodeId = 0;

            xmlDoc.AppendChild(dataElem);

            // Counts finished result sets and picks the switch branch for each row; it goes up by
            // one per set even when a set has no rows.
            int resultSetCount = 0;
            while (true)
            {
                while (reader.Read())
                {
                    switch (resultSetCount)
                    {
                        case 0:
                            for (n = 0; n < reader.FieldCount; n++)
                            {
                                // Null columns are skipped in every result set, so they never
                                // produce an attribute.
                                if (!reader.IsDBNull(n))
                                {
                                    switch (reader.GetName(n))
                                    {
                                        case "name":
                                            dataElem.SetAttribute("name", reader.GetString(n));
                                            break;
                                        // Any non-null orgFilter value becomes orgFilter="1";
                                        // columns this set does not recognise are ignored.
                                        case "orgFilter":
                                            dataElem.SetAttribute("orgFilter", "1");
                                            break;
                                    }
                                }
                            }
                            break;
                        case 1:
                            nodeElem = xmlDoc.CreateElement("Node");
                            for (n = 0; n < reader.FieldCount; n++)
                            {
                                if (!reader.IsDBNull(n))
                                {
                                    switch (reader.GetName(n))
                                    {
                                        case "id":
                                            // nodeId keeps the last id read, so a row whose id is
                                            // null registers under the previous row's id (0 on the
                                            // first row), and the Add below throws
                                            // ArgumentException for the duplicate.
                                            nodeId = reader.GetInt32(n);
                                            nodeElem.SetAttribute("id", nodeId.ToString(CultureInfo.InvariantCulture));
                                            break;
                                        case "name":
                                            nodeElem.SetAttribute("name", reader.GetString(n));
                                            break;
                                        case "objType":
                                            nodeElem.SetAttribute("objType", reader.GetString(n));
                                            break;
                                        case "ltid":
                                            nodeElem.SetAttribute("ltid", reader.GetInt32(n).ToString(CultureInfo.InvariantCulture));
                                            break;
                                        case "ltIdentifier":
                                            nodeElem.SetAttribute("ltIdentifier", reader.GetString(n));
                                            break;
                                        case "textDef":
                                            nodeElem.SetAttribute("textDef", reader.GetString(n));
                                            break;
                                        case "titleDef":
                                            nodeElem.SetAttribute("titleDef", reader.GetString(n));
                                            break;
                                        case "parentid":
                                            // Parents must arrive before their children: the
                                            // lookup throws KeyNotFoundException when the parent
                                            // id is not yet in nodeDict.
                                            parentNode = nodeDict[reader.GetInt32(n)];
                                            break;
                                        case "subid":
                                            nodeElem.SetAttribute("subid", reader.GetInt32(n).ToString(CultureInfo.InvariantCulture));
                                            // A subid or a loadData column marks the node
                                            // expandable even when no child rows follow.
                                            nodeElem.SetAttribute("expandable", "1");
                                            break;
                                        case "href":
                                            nodeElem.SetAttribute("href", reader.GetString(n));
                                            break;
                                        case "image":
                                            nodeElem.SetAttribute("image", reader.GetString(n));
                                            break;
                                        case "navUrl":
                                            nodeElem.SetAttribute("navUrl", reader.GetString(n));
                                            break;
                                        case "target":
                                            nodeElem.SetAttribute("target", reader.GetString(n));
                                            break;
                                        case "content":
                                            nodeElem.SetAttribute("content", reader.GetString(n));
                                            break;
                                        case "max":
                                            // max and order are read with GetInt16, so those
                                            // columns must hold 16-bit integers.
                                            nodeElem.SetAttribute("max", reader.GetInt16(n).ToString(CultureInfo.InvariantCulture));
                                            break;
                                        case "refresh":
                                            nodeElem.SetAttribute("refresh", "1");
                                            break;
                                        case "order":
                                            nodeElem.SetAttribute("order", reader.GetInt16(n).ToString(CultureInfo.InvariantCulture));
                                            break;
                                        case "loadData":
                                            nodeElem.SetAttribute("loadData", "1");
                                            nodeElem.SetAttribute("expandable", "1");
                                            break;
                                        case "sortBy":
                                            nodeElem.SetAttribute("sortBy", reader.GetString(n));
                                            break;
                                        case "sortDir":
                                            nodeElem.SetAttribute("sortDir", reader.GetString(n));
                                            break;
                                        case "sortData":
                                            nodeElem.SetAttribute("sortData", reader.GetString(n));
                                            break;
                                        case "pid":
                                            nodeElem.SetAttribute("pid", reader.GetInt32(n).ToString(CultureInfo.InvariantCulture));
                                            break;
                                        default:
                                            // Unlike the other two result sets, an unrecognised
                                            // column here throws, with the message built from the
                                            // Resources.AttributeProcessingException pattern.
                                            throw new NotImplementedException(string.Format(CultureInfo.CurrentUICulture, Resources.AttributeProcessingException, reader.GetName(n), "Node"));
                                    }
                                }
                            }
                            if (parentNode != null)
                            {
                                // The first child added marks its parent expandable="1"; the check
                                // stops later children, or an earlier subid or loadData, from
                                // leading to a second attribute.
                                if (parentNode.Attributes["expandable"] == null)
                                {
                                    XmlAttribute expandAttr = xmlDoc.CreateAttribute("expandable");
                                    expandAttr.Value = "1";
                                    parentNode.Attributes.Append(expandAttr);
                                }
                                parentNode.AppendChild(nodeElem);
                            }
                            else
                            {
                                // Rows without parentid go directly under Data. Example: row id=5
                                // with no parentid lands under Data; row id=7 with parentid=5
                                // lands under node 5, which gains expandable="1".
                                xmlDoc.DocumentElement.AppendChild(nodeElem);
                            }
                            nodeDict.Add(nodeId, nodeElem);
                            break;
                        case 2:
                            nodeElem = xmlDoc.CreateElement("Param");
                            for (n = 0; n < reader.FieldCount; n++)
                            {
                                if (!reader.IsDBNull(n))
                                {
                                    switch (reader.GetName(n))
                                    {
                                        case "id":
                                            // In this set id names the owning node, not the Param;
                                            // a row whose id is null leaves parentNode null, and
                                            // the append below throws NullReferenceException.
                                            parentNode = nodeDict[reader.GetInt32(n)];
                                            break;
                                        case "name":
                                            nodeElem.SetAttribute("name", reader.GetString(n));
                                            break;
                                        case "match":
                                            nodeElem.SetAttribute("match", reader.GetString(n));
                                            break;
                                        case "value":
                                            nodeElem.SetAttribute("value", reader.GetString(n));
                                            break;
                                    }
                                }
                            }
                            parentNode.AppendChild(nodeElem);
                            break;
                        default:
                            // Raised for a fourth or later result set, even one with no rows read
                            // yet only when a row exists.
                            throw new NotImplementedException("too many result sets");
                    }
                    // Clearing parentNode after each row keeps a row without parentid from being
                    // attached to the previous row's parent.
                    parentNode = null;
                }
                nodeElem = null;
                resultSetCount++;
                // NextResult moves to the next result set; when none remain, the loop ends and the
                // finished document is returned.
                if (!reader.NextResult())
                {
                    break;
                }
            }
            return xmlDoc;
        }

        /// <summary>
        /// Select a single navigable node containing a single Object data.
        /// </summary>
        /// <returns>An element containing the Object data or null if there is no such specified object.</returns>
        public static IXPathNavigable SelectObjectNode(IXPathNavigable ceafObjectXml, Guid objectId)
        {
            if (ceafObjectXml == null)
            {
                throw new ArgumentNullException("ceafObjectXml");
            }
            // Guid.Empty is rejected as if the argument were missing.
            if (objectId.Equals(Guid.Empty))
            {
                throw new ArgumentNullException("objectId");
            }
            XPathNavigator navigator = ceafObjectXml.CreateNavigator();
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(navigator.NameTable);
            namespaceManager.AddNamespace("cd", "http://schemas.garletor.com/2008/CeafData");

            // Guid.ToString gives the hyphenated lower-case form, which is upper-cased, so a
            // stored guid attribute must look like 0A1B2C3D-4E5F-6071-8293-A4B5C6D7E8F9 to match.
            // The cd prefix is bound to the CeafData namespace so that the path finds namespaced
            // elements, and no match returns null.
            return navigator.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "/cd:Data/cd:Object[@guid='{0}']", objectId.ToString().ToUpper(CultureInfo.InvariantCulture)), namespaceManager);
        }

        /// <summary>
        /// Select a single navigable node containing a single Object Definition node for a specific Object Instance.
        /// </summary>
        /// <returns>An element containing the Object definition node or null if there is no such specified object or object definition node.</returns>
        public static IXPathNavigable SelectObjectMetadataNode(IXPathNavigable ceafObjectXml, Guid objectId, string definitionName)
        {
            // Checks run in this order, so an empty objectId is reported before a null document.
            if (objectId.Equals(Guid.Empty))
            {
                throw new ArgumentNullException("objectId");
            }
            if (ceafObjectXml == null)
            {
                throw new ArgumentNullException("ceafObjectXml");
            }
            if (string.IsNullOrEmpty(definitionName))
            {
                throw new ArgumentNullException("definitionName");
            }
            XPathNavigator navigator = ceafObjectXml.CreateNavigator();
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(navigator.NameTable);
            namespaceManager.AddNamespace("cd", "http://schemas.garletor.com/2008/CeafData");

            // The path picks the first child element of the matching Object, of any name, whose
            // defName equals definitionName exactly, using the same upper-case guid form as
            // SelectObjectNode.
            return navigator.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "/cd:Data/cd:Object[@guid='{0}']/*[@defName='{1}']", objectId.ToString().ToUpper(CultureInfo.InvariantCulture), definitionName), namespaceManager);
        }

        /// <summary>
        /// Validates a Generic XML string containing valid CEAF Object data and returns the content as an <see cref="IXPathNavigable"/> object.
        /// </summary>
        /// <remarks>If the string could not be validated as valid CEAF Object data exception with be thrown.</remarks>
        /// <returns><see cref="IXPathNavigable"/> object containing the validated CEAF Object data.</returns>
        public static IXPathNavigable ValidateGenericObjectData(string ceafObjectXml)
        {
            if (string.IsNullOrEmpty(ceafObjectXml))
            {
                throw new ArgumentNullException("ceafObjectXml");
            }
            XPathDocument xml = null;
            // The schema is looked up through the XSD cache under the configuration name
            // CeafData.xsd.
            using (XmlReader reader = CreateValidatingReader(ceafObjectXml, "CeafData.xsd"))
            {
                try
                {
                    // Building the XPathDocument reads the whole input, so this is where schema
                    // violations surface.
                    xml = new XPathDocument(reader);
                }
                catch (XmlSchemaValidationException e)
                {
                    // The message and the full rejected XML are both logged before the bare throw
                    // rethrows the original exception; malformed XML raises XmlException, which is
                    // not caught here.
                    _log.ErrorFormat("ERROR: ceafObjectXml was invalid. {0}", e.Message);
                    _log.Error(ceafObjectXml);
                    throw;
                }
            }

            return xml;
        }

        /// <summary>
        /// Validates a Generic XML string containing valid CEAF data and returns the content as an <see cref="IXPathNavigable"/> object.
        /// </summary>
        /// <remarks>If the string could not be validated as valid CEAF Object data exception with be thrown.</remarks>
        /// <returns><see cref="IXPathNavigable"/> object containing the validated CEAF Object data.</returns>
        public static IXPathNavigable ValidateXmlData(string xmlDeploymentData, string[] schema)
        {
            if (string.IsNullOrEmpty(xmlDeploymentData))
            {
                throw new ArgumentNullException("xmlDeploymentData");
            }
            XPathDocument xml = null;
            // A null or empty schema array throws ArgumentNullException from GetCachedXsd.
            using (XmlReader reader = CreateValidatingReader(xmlDeploymentData, schema ))
            {
                try
                {
                    xml = new XPathDocument(reader);
                }
                catch (XmlSchemaValidationException e)
                {
                    // Only the message and the exception are logged here, not the rejected data.
                    _log.Error(e.Message, e);
                    throw;
                }
            }

            return xml;
        }
    }
}
