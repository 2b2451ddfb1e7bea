/*
 * Converts between ICeafPermission objects and a permissions XML document. The constructor that
 * takes an XmlDocument runs _parse, which visits every object-type element in the document and
 * builds one CeafPermission per child node, taking dependent permission ids from that node's own
 * children; Current and CurrentToArray then expose what was collected. The static Serialize goes
 * the other way, grouping permissions under one object-type element per distinct type, in
 * first-seen order, beneath a new Permissions root. Both directions use the same element and
 * attribute names, so a document Serialize produces can be fed back to the parser.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.ObjectModel;

namespace Garletor.Enterprise.Entities.Instance
{
    /// <summary>
    /// A class that parses and serializes permissions.
    /// </summary>
    internal class PermissionParser
    {
        /// <summary>
        /// Filled only by _parse, so it stays empty when the parameterless constructor is used.
        /// </summary>
        private readonly List<ICeafPermission> _permissions = new List<ICeafPermission>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PermissionParser"/> class.
        /// </summary>
        public PermissionParser()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PermissionParser"/> class.
        /// </summary>
        /// <param name="permissionXml">The permission XML.</param>
        public PermissionParser(XmlDocument permissionXml)
        {
            this._parse(permissionXml);
        }

        /// <summary>
        /// Gets the current list of permissions as a collection.
        /// </summary>
        /// <value>The current.</value>
        public System.Collections.ObjectModel.ReadOnlyCollection<ICeafPermission> Current
        {
            // ReadOnlyCollection wraps the list rather than copying it, so callers see the
            // parser's own list and cannot modify it.
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<ICeafPermission>(this._permissions); }
        }

        /// <summary>
        /// Gets the current array.
        /// </summary>
        /// <returns></returns>
        public ICeafPermission[] CurrentToArray()
        {
            // Returns a separate array, so changing that array does not touch the parser's list.
            return _permissions.ToArray();
        }
        

        /// <summary>
        /// Parses the specified permission XML.
        /// </summary>
        /// <param name="permissionXml">The permission XML.</param>
        private void _parse(XmlDocument permissionXml)
        {
            if (permissionXml == null)
                throw new ArgumentNullException("permissionXml");


            // The XPath below uses a prefix, which only resolves through this manager; the
            // document's own prefix may differ as long as it maps to the same namespace URI.
            XmlNamespaceManager ns = new XmlNamespaceManager(permissionXml.NameTable);
            ns.AddNamespace(CeafCustomData.CeafXmlNsPrefix, CeafCustomData.CeafXmlNsUri);

            // The "//" search finds object-type elements at any depth, not only directly under the
            // root.
            XmlNodeList objTypeCollection = permissionXml.SelectNodes(string.Format(CultureInfo.InvariantCulture, "//{0}:{1}", CeafCustomData.CeafXmlNsPrefix, CeafCustomData.CeafPermissionObjectTypeElement), ns);

            if (objTypeCollection != null)
            {
                foreach (XmlNode objTypeNode in objTypeCollection)
                {
                    // Each object-type element must carry a type attribute, and each of its child
                    // nodes needs pid and name attributes; a missing one makes the indexer return
                    // null and the .Value access throw.
                    string objectType = objTypeNode.Attributes["type"].Value;
                    foreach (XmlNode permissionNode in objTypeNode.ChildNodes)
                    {
                        // Pid, name and the parent's type are read here, and allow="1", the form
                        // Serialize writes for an allowed permission.
                        ICeafPermission perm = new CeafPermission(int.Parse(permissionNode.Attributes["pid"].Value,
                                                                            CultureInfo.InvariantCulture),
                                                                  objectType,
                                                                  permissionNode.Attributes["name"].Value);
                        // Any other value, such as "true" or "0", or a missing attribute, leaves
                        // the permission not allowed.
                        perm.IsAllowed = permissionNode.Attributes["allow"] != null && permissionNode.Attributes["allow"].Value == "1";
                        foreach (XmlNode dependentPermissionNode in permissionNode.ChildNodes)
                        {
                            // Each child of a permission node adds one dependent id, parsed with
                            // the invariant culture; for example pid="42" adds 42.
                            perm.AddDependentPermissionId(int.Parse(dependentPermissionNode.Attributes["pid"].Value,
                                                                    CultureInfo.InvariantCulture));
                        }
                        // Permissions keep the order in which they appear in the document.
                        this._permissions.Add(perm);
                    }
                }
            }

        }

        /// <summary>
        /// Serializes the specified permissions.
        /// </summary>
        /// <param name="permissions">The permissions.</param>
        /// <param name="customPropertyName">Name of the custom property.</param>
        /// <returns></returns>
        public static XmlDocument Serialize(ICeafPermission[] permissions, string customPropertyName)
        {
            if (permissions == null)
            {
                throw new ArgumentNullException("permissions");
            }
            if (string.IsNullOrEmpty(customPropertyName))
            {
                throw new ArgumentNullException("customPropertyName");
            }

            XmlDocument permXml = new XmlDocument();

            permXml.AppendChild(permXml.CreateElement(CeafCustomData.CeafXmlNsPrefix, "Permissions", CeafCustomData.CeafXmlNsUri));

            foreach (ICeafPermission perm in permissions)
            {
                XmlNode objTypeNode = null;
                // Looks for an existing object-type element with this permission's type, and
                // compares a null ObjectType as an empty string. For input types "doc", "usr",
                // "doc", this yields two elements, with "doc" first and holding both doc
                // permissions.
                foreach (XmlNode candidateNode in permXml.DocumentElement.ChildNodes)
                {
                    XmlAttribute typeAttr = candidateNode.Attributes == null ? null : candidateNode.Attributes["type"];
                    if (typeAttr != null && typeAttr.Value == (perm.ObjectType ?? string.Empty))
                    {
                        objTypeNode = candidateNode;
                        break;
                    }
                }
                if (objTypeNode == null)
                {
                    objTypeNode = permXml.CreateElement(CeafCustomData.CeafXmlNsPrefix, CeafCustomData.CeafPermissionObjectTypeElement, CeafCustomData.CeafXmlNsUri);
                    XmlAttribute attr = permXml.CreateAttribute("type");
                    attr.Value = perm.ObjectType;
                    objTypeNode.Attributes.Append(attr);
                    permXml.DocumentElement.AppendChild(objTypeNode);
                }
                var permNode = permXml.CreateElement(CeafCustomData.CeafXmlNsPrefix, "Permission", CeafCustomData.CeafXmlNsUri);
                permNode.SetAttribute("pid", perm.PermissionId.ToString(CultureInfo.InvariantCulture));
                permNode.SetAttribute("name", perm.Name);
                // A denied permission gets no allow attribute, which _parse reads back as not
                // allowed.
                if (perm.IsAllowed)
                {
                    permNode.SetAttribute("allow", "1");
                }
                if (perm.DependentPermissionIds.Length > 0)
                {
                    // Writes one Dependent child per id, in the array's order, matching the
                    // children _parse reads.
                    foreach (int dependentId in perm.DependentPermissionIds)
                    {
                        var depPermNode = permXml.CreateElement(CeafCustomData.CeafXmlNsPrefix, "Dependent", CeafCustomData.CeafXmlNsUri);
                        XmlAttribute attr = permXml.CreateAttribute("pid");
                        attr.Value = dependentId.ToString(CultureInfo.InvariantCulture);
                        depPermNode.Attributes.Append(attr);
                        permNode.AppendChild(depPermNode);
                    }
                }
                objTypeNode.AppendChild(permNode);
            }

            return permXml;
        }
    }
}
