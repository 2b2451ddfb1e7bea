/*
 * Wraps one add-in class and the framework base type it is meant to extend. The constructor checks
 * that the class derives from that base and records which of the base's public instance methods
 * the class overrides. GetInstance creates a single instance on demand, in the add-in's domain
 * when that differs from the current one, and reuses it afterward.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Class used to load Add-In Components
    /// </summary>
    internal class ComponentLoader
    {
        private Type _customComponentType = null;
        private Type _targetComponentBase = null;

        private bool _implementsBaseComponent = false;
        private int _addInIndex = -1;

        private AddInComponent _componentInstance = null;
        private List<string> _implementationList = new List<string>();

        public List<string> ImplementationList {
            get { return _implementationList; }
        }

        public ComponentLoader(Type customComponentType, Type targetComponentBase, int addInIndex)
        {
            if ( (customComponentType == null) || (targetComponentBase == null) )
            {
                throw new ArgumentException();
            }

            _addInIndex = addInIndex;
            _customComponentType = customComponentType;
            _targetComponentBase = targetComponentBase;
            // When this is false, OverridesMethod always answers false and the implementation list
            // stays empty.
            _implementsBaseComponent = _targetComponentBase.IsAssignableFrom(_customComponentType);

            DetectImplementedMethods();
        }
        
        private void DetectImplementedMethods()
        {
            // Methods such as ToString are declared on Object, which is not assignable to the
            // base, so they are never listed. For a Parser subclass that overrides only ParseFile,
            // the list is just ParseFile.
            MethodInfo[] methods = _targetComponentBase.GetMethods(BindingFlags.Public | BindingFlags.Instance);
            foreach (MethodInfo method in methods)
            {
                if (OverridesMethod(method.Name))
                {
                    _implementationList.Add(method.Name);
                }
            }
        }

        /// <summary>
        /// Determines whether the added component definition is a valid definition.
        /// </summary>
        public bool ImplementsBaseComponent
        {
            get { return _implementsBaseComponent; }
        }

        /// <summary>
        /// Returns whether the component overrides a specific method.
        /// </summary>
        public bool OverridesMethod(string methodName)
        {
            if (!_implementsBaseComponent)
            {
                return false;
            }

            // GetMethod throws AmbiguousMatchException for an overloaded public name. A method
            // declared on the class itself or on any class between it and the base counts as
            // overridden.
            MethodInfo info = _customComponentType.GetMethod(methodName);
            return (info.DeclaringType != _targetComponentBase && _targetComponentBase.IsAssignableFrom(info.DeclaringType));
        }

        public AddInComponent GetInstance(AppDomain addinDomain, out bool instanceCreated)
        {
            instanceCreated = false;
            // The instance is created once and cached. instanceCreated is true only on the
            // creating call, which tells the caller to run OnComponentCreated once.
            if (_componentInstance == null)
            {
                if (addinDomain != AppDomain.CurrentDomain)
                {
                    // The instance is built inside the add-in domain from the assembly and type
                    // full names. A type that is not an AddInComponent gives null, which leaves
                    // instanceCreated false and lets the next call try again.
                    _componentInstance = addinDomain.CreateInstanceAndUnwrap(_customComponentType.Assembly.FullName, _customComponentType.FullName) as AddInComponent;
                }
                else {
                    _componentInstance = Activator.CreateInstance(_customComponentType) as AddInComponent;
                }

                if (_componentInstance != null) {
                    instanceCreated = true;
                }
            }

            return _componentInstance;
        }
    }
}
