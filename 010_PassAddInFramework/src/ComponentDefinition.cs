/*
 * Holds what one config element names: a component's tag, its class and its assembly. The addin
 * root adds isolate and enabled flags. All values are fixed once the constructor has stored them,
 * and nothing here reads a config file or acts on the flags.
 */
namespace Pass.AddIn.Framework
{
    /// <summary>
    /// One component element of a config file: its tag, class and optional assembly.
    /// </summary>
    internal class ComponentDefinition
    {
        private string _name;
        private string _className;
        private string _assembly;

        /// <summary>
        /// No argument is checked, so a null is stored as given and the matching property returns
        /// it.
        /// </summary>
        public ComponentDefinition(string name, string className, string assembly)
        {
            _name = name;
            _className = className;
            _assembly = assembly;
        }

        public string Name
        {
            get { return _name; }
        }

        public string ClassName
        {
            get { return _className; }
        }

        public string Assembly
        {
            get { return _assembly; }
        }

        /// <summary>
        /// string.Format prints a null argument as empty. For example, name "addin", class
        /// "My.AddIn" and no assembly give "addin (My.AddIn, )".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} ({1}, {2})", _name, _className, _assembly);
        }
    }

    /// <summary>
    /// The addin root element, with its isolate and enabled flags.
    /// </summary>
    internal class AddInComponentDefinition : ComponentDefinition
    {
        private bool _isolate;
        private bool _enabled;

        public AddInComponentDefinition(string name, string className, string assembly, bool isolate, bool enabled)
            : base(name, className, assembly)
        {
            _isolate = isolate;
            _enabled = enabled;
        }

        public bool Isolate
        {
            get { return _isolate; }
        }

        public bool Enabled
        {
            get { return _enabled; }
        }
    }
}
