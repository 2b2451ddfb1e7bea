/*
 * Reads one add-in config XML file into an ordered list of component definitions. The top-level
 * element must be named addin in any letter case, and that element is recorded first. Then, for
 * each known component tag in MarkupMapping order, the first matching child element is recorded.
 * AddInPath is the config file's directory, which the descriptor uses to resolve relative assembly
 * paths.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;

namespace Pass.AddIn.Framework
{
    internal class ConfigFileInfo
    {
        private XmlDocument _dom = null;
        private List<ComponentDefinition> _components = new List<ComponentDefinition>();
        private string _addInPath = null;

        public List<ComponentDefinition> Components
        {
            get { return _components; }
        }

        public string AddInPath
        {
            get { return _addInPath; }
        }

        public ConfigFileInfo(string file)
        {
            if (file == null) {
                throw new ArgumentException();
            }

            if (!File.Exists(file)) {
                throw new FileNotFoundException(file);
            }

            _addInPath = Path.GetDirectoryName(file);

            _dom = new XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities while
            // loading.
            _dom.XmlResolver = null;
            _dom.Load(file);

            XmlNode addin_node = null;
            foreach (XmlNode node in _dom.ChildNodes) {
                if (node.Name.ToLower() == MarkupMapping.AddInComponent) {
                    addin_node = node;
                    break;
                }
            }

            if (addin_node == null)
            {
                throw new Exception("Invalid Add-In configuration in " + file);
            }

            ProcessComponentNode(addin_node);
            foreach (string ns in MarkupMapping.ComponentTags)
            {
                XmlNode child = null;

                // Only the first child with each tag is taken, so a repeated tag is ignored and
                // each base type appears at most once. Child elements with unknown names are
                // skipped.
                foreach (XmlNode node in addin_node.ChildNodes)
                {
                    if (node.Name.ToLower() == ns)
                    {
                        child = node;
                        break;
                    }
                }

                if (child != null)
                {
                    ProcessComponentNode(child);
                }
            }

            if (_components.Count == 0)
            {
                throw new InvalidConfigFileException(string.Format("Config File '{0}' does not contain any Component definitions.", file));
            }
        }

        private void ProcessComponentNode(XmlNode node)
        {
            string node_type = node.Name.ToLower();
            string class_name = (node.Attributes["class"] == null)    ? null : node.Attributes["class"].Value;
            string assembly   = (node.Attributes["assembly"] == null) ? null : node.Attributes["assembly"].Value;
            string isolate    = (node.Attributes["isolate"] == null)  ? null : node.Attributes["isolate"].Value;
            string enabled    = (node.Attributes["enabled"] == null)  ? null : node.Attributes["enabled"].Value;

            // isolate counts only when it equals true in any letter case. enabled is true when
            // absent and false for any other value, so enabled="yes" disables the add-in.
            bool isolated = (isolate == null) ? false : (isolate.ToLower() == "true");
            bool isEnabled = (enabled == null) || (enabled.ToLower() == "true");

            if (class_name == null)
            {
                throw new InvalidConfigFileException("Classname required.");
            }

            ComponentDefinition def = null;
            if (node_type == "addin")
            {
                // Only the addin element gets the isolation and enabled flags. Each definition
                // keeps the element name in its original case.
                def = new AddInComponentDefinition(node.Name, class_name, assembly, isolated, isEnabled);
            }
            else
            {
                def = new ComponentDefinition(node.Name, class_name, assembly);
            }

            _components.Add(def);
        }

        public ComponentDefinition GetDefinition(string name)
        {
            // Names compare case-sensitively against the element name as written in the file. The
            // first match wins, and null means none matched.
            foreach (ComponentDefinition def in _components)
            {
                if (def.Name == name)
                {
                    return def;
                }
            }

            return null;
        }
    }

    public class InvalidConfigFileException : Exception
    {
        public InvalidConfigFileException(string message) : base(message) {
        }
    }
}
