/*
 * Keeps the runtime state of one add-in parsed from a config file. Construction walks the file's
 * component definitions and loads each implementing assembly. Assemblies go into the current
 * AppDomain, or into a private one when the addin element asks for isolation, and one
 * ComponentLoader is kept per base type. RequestComponent hands out components by base type and
 * passes them the host objects stored by Initialize. Unload drops a private domain and marks the
 * state invalid, so the next request rebuilds the domain and reloads the components.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using Pass.AddIn.Core;
using Pass.AddIn.Framework;

namespace Pass.AddIn.Framework
{
    [SecurityPermissionAttribute(SecurityAction.Demand, ControlAppDomain = true)]
    internal class AddInDescriptor
    {
        private ComponentDefinition _addinDef = null;
        private List<string> _implementationList = new List<string>();
        private ComponentCollection _managedComponents = new ComponentCollection();
        /// <summary>
        /// Stays the host domain unless isolation is requested. LoadAssembly, GetInstance and
        /// Unload compare it with the current domain to tell isolated add-ins apart.
        /// </summary>
        private AppDomain _addinDomain = AppDomain.CurrentDomain;
        private ConfigFileInfo _addInConfigFile = null;
        private bool _addinEnabled = true;
        private int _index = -1;

        private CPAIAddIn _paiAddIn = null;
        private CPAIApplicationTools _apptools = null;

        private bool _isValidState = false;

        public bool IsEnabled
        {
            get { return _addinEnabled; }
        }

        public CPAIAddIn PAIAddIn
        {
            get { return _paiAddIn; }
        }

        public CPAIApplicationTools AppTools
        {
            get { return _apptools; }
        }

        public List<string> ImplementationList
        {
            get { return _implementationList; }
        }

        public void Initialize(CPAIApplicationTools appTools, CPAIAddIn addin)
        {
            _apptools = appTools;
            _paiAddIn = addin;
        }
        /// <summary>
        /// A disabled add-in leaves ReflectComponents early with no loaders, and the manager drops
        /// it by checking IsEnabled.
        /// </summary>
        public AddInDescriptor(ConfigFileInfo configFile, int addInIndex)
        {
            _index = addInIndex;
            _addInConfigFile = configFile;
            ReflectComponents();
            _isValidState = true;
        }
        private void ReflectComponents()
        {
            _implementationList.Clear();

            foreach (ComponentDefinition definition in _addInConfigFile.Components) {

                Type base_type = MarkupMapping.GetComponentTypeByTagName(definition.Name);                
                // ConfigFileInfo lists the addin element first, so _addinDef is set before any
                // later component falls back to its assembly.
                if ((_addinDef == null) && (base_type == typeof(AddIn))) {

                    _addinDef = definition;
                    AddInComponentDefinition def = definition as AddInComponentDefinition;
                    if (!def.Enabled) {

                        _addinEnabled = false;
                        return;
                    }

                    if (def.Isolate) {

                        // Create new AppDomain
                        CreateAppDomain(AddInManager.FrameworkLocation, _addInConfigFile.AddInPath);
                    }
                }


                Type implemented_type = GetImplementedComponentType(definition);

                if (implemented_type == null) {
                    throw new Exception("Could not find component type: " + definition.ToString());
                }

                ComponentLoader proxy = new ComponentLoader(implemented_type, base_type, _index);
                _implementationList.AddRange(proxy.ImplementationList);
                // The collection is keyed by base type, so RequestComponent<T> finds a loader only
                // when T is that base type, such as Parser, and not the add-in's own subclass.
                _managedComponents.Add(base_type, proxy);
            }
        }

        private void CreateAppDomain(string basePath, string addinPath) {

            // Create new AppDomain for Add-In component
            string domain_name = "PassoloAddIn_" + _index.ToString();
            // Index 3 yields the domain name PassoloAddIn_3. The framework directory becomes the
            // probing base and the add-in directory the private bin path.
            AppDomainSetup domain_setup = new AppDomainSetup();

            domain_setup.ApplicationBase = basePath;
            domain_setup.PrivateBinPath = addinPath;

            _addinDomain = AppDomain.CreateDomain(domain_name, null, domain_setup);
        }

        private Assembly LoadAssembly(string path) {

            if (_addinDomain == AppDomain.CurrentDomain) {

                return Assembly.LoadFrom(path);
            }

            AddInLoader loader = new AddInLoader(path);
            // The callback runs in the add-in domain. The loader carries the path in and returns
            // the assembly that Load stored, and a load failure surfaces as the exception thrown
            // by Load.
            _addinDomain.DoCallBack(new CrossAppDomainDelegate(loader.Load));
            return loader.Assembly;
        }

        private Type GetImplementedComponentType(ComponentDefinition definition) {

            // A component without an assembly attribute uses the addin element's assembly. A path
            // that does not exist as given is retried under the config file's directory. If both
            // miss, null is returned and ReflectComponents throws.
            string path = definition.Assembly ?? _addinDef.Assembly;

            if (!File.Exists(path)) {
                path = Path.Combine(_addInConfigFile.AddInPath, path);
            }

            if (!File.Exists(path)) {
                return null;
            }

            Assembly asm = LoadAssembly(path);
            return asm.GetType(definition.ClassName);
        }

        private void ReloadAddIn() {

            CreateAppDomain(AddInManager.FrameworkLocation, _addInConfigFile.AddInPath);
            ReflectComponents();
            _isValidState = true;
        }

        public AddInToken ToToken() {

            string path = Path.Combine(_addInConfigFile.AddInPath, _addinDef.Assembly);
            if (!File.Exists(path)) {
                return null;
            }
            return new AddInToken(_index, path);
        }

        public T RequestComponent<T>() where T : AddInComponent {

            if (!_isValidState) {

                // Reload add-in if it has been unloaded.
                ReloadAddIn();
            }

            Type component_type = typeof(T);
            ComponentLoader loader = null;
            // An unknown T yields null rather than an exception.
            _managedComponents.TryGetValue(component_type, out loader);
            if (loader == null) {
                return default(T);
            }

            bool component_created = false;
            AddInComponent component = loader.GetInstance(_addinDomain, out component_created);

            AddInComponentWithInstance withinstance = component as AddInComponentWithInstance;
            if (withinstance != null) {
                // The add-in object is the AddIn component of the same index, fetched through the
                // manager, which re-enters this method with T as AddIn.
                withinstance.AddInInstance = AddInManager.RequestAddInComponent<AddIn>(_index);
            }

            // Host objects and the index are reassigned on every request, but OnComponentCreated
            // runs only on the call that created the instance.
            component.ApplicationTools = _apptools;
            component.PAIAddIn = _paiAddIn;
            component.AddInIndex = _index;
            if (component.DefaultDomain == null) {
                component.DefaultDomain = AppDomain.CurrentDomain;
            }
            if (component_created) {
                component.OnComponentCreated();
            }
            return component as T;
        }

        public void Unload() {

            // Only an isolated add-in can be unloaded; an in-process one keeps its loaders.
            if (_addinDomain != AppDomain.CurrentDomain) {

                AppDomain.Unload(_addinDomain);
                _isValidState = false;
                _managedComponents.Clear();
                _addinDomain = null;
            }
        }

        [Serializable]
        private class AddInLoader : MarshalByRefObject
        {
            public AddInLoader(string path) {
                _path = path;
            }

            public Assembly Assembly
            {
                get { return _asm; }
            }

            public void Load() {
                try {
                    _asm = Assembly.LoadFrom(_path);
                } catch {
                    throw new Exception(string.Format("Failed loading assembly '{0}'", _path));
                }
            }

            private string _path;
            private Assembly _asm;
        }
    }
}
