// Stand-in for the platform library BelroTec.PluginFramework: the plug-in registry. An extension
// point is an attribute class; its extensions are the classes of the loaded assemblies that
// carry that attribute.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BelroTec.PluginFramework
{
    /// <summary>A class that extends an extension point.</summary>
    public interface IExtension
    {
        Type ExtensionType { get; }

        /// <summary>A new instance of the extension class.</summary>
        object CreateInstance();
    }

    /// <summary>The extensions of one attribute.</summary>
    public interface IExtensionPoint
    {
        IExtension[] Extensions { get; }
    }

    public interface IPluginRegistry
    {
        IExtensionPoint GetExtensionPoint<T>() where T : Attribute;
    }

    public static class PluginManager
    {
        private static readonly IPluginRegistry _defaultPluginRegistry = new PluginRegistry();

        /// <summary>The registry of the assemblies loaded in the application domain.</summary>
        public static IPluginRegistry DefaultPluginRegistry
        {
            get { return _defaultPluginRegistry; }
        }

        private sealed class PluginRegistry : IPluginRegistry
        {
            public IExtensionPoint GetExtensionPoint<T>() where T : Attribute
            {
                var extensions = new List<IExtension>();
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = Array.FindAll(e.Types, t => t != null);
                    }
                    foreach (Type type in types)
                    {
                        if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(T), false))
                        {
                            extensions.Add(new Extension(type));
                        }
                    }
                }
                return new ExtensionPoint(extensions.ToArray());
            }
        }

        private sealed class ExtensionPoint : IExtensionPoint
        {
            public ExtensionPoint(IExtension[] extensions)
            {
                Extensions = extensions;
            }

            public IExtension[] Extensions { get; private set; }
        }

        private sealed class Extension : IExtension
        {
            public Extension(Type type)
            {
                ExtensionType = type;
            }

            public Type ExtensionType { get; private set; }

            public object CreateInstance()
            {
                return Activator.CreateInstance(ExtensionType);
            }
        }
    }
}
