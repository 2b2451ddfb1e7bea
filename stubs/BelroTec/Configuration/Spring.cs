// Stand-in for the platform library BelroTec.Configuration.Spring, which wraps Spring.NET: a small
// object registry. An assembly declares its objects in an embedded resource whose name ends with
// "objects.xml":
//   <objects>
//     <object id="CeafQueryManager" type="Full.Type.Name, AssemblyName" singleton="true" />
//   </objects>
// (singleton defaults to true; a type name without an assembly is looked up in the declaring one;
// where several objects are of a type asked for, the one whose id is that type's full name is taken).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace BelroTec.Configuration.Spring
{
    /// <summary>The objects declared by one or more assemblies.</summary>
    public class SpringContext
    {
        private sealed class Definition
        {
            public string Id;
            public string TypeName;
            public Assembly DeclaringAssembly;
            public bool Singleton;
            public Type Type;
            public object Instance;
        }

        private readonly Dictionary<string, Definition> _definitions = new Dictionary<string, Definition>(StringComparer.Ordinal);
        private readonly HashSet<Assembly> _read = new HashSet<Assembly>();
        private readonly object _sync = new object();

        /// <summary>Reads the object declarations of an assembly (once).</summary>
        public void AddAssembly(Assembly assembly)
        {
            lock (_sync)
            {
                if (assembly.IsDynamic || !_read.Add(assembly))
                {
                    return;
                }
                foreach (string resource in assembly.GetManifestResourceNames())
                {
                    if (!resource.EndsWith("objects.xml", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    var doc = new XmlDocument();
                    using (var stream = assembly.GetManifestResourceStream(resource))
                    {
                        doc.Load(stream);
                    }
                    foreach (XmlElement element in doc.GetElementsByTagName("object"))
                    {
                        var definition = new Definition
                        {
                            Id = element.GetAttribute("id"),
                            TypeName = element.GetAttribute("type"),
                            DeclaringAssembly = assembly,
                            Singleton = element.GetAttribute("singleton") != "false"
                        };
                        _definitions[definition.Id] = definition;
                    }
                }
            }
        }

        /// <summary>Tells whether an object of that name is declared.</summary>
        public bool ContainsObject(string name)
        {
            lock (_sync)
            {
                return _definitions.ContainsKey(name);
            }
        }

        /// <summary>The object declared under the name.</summary>
        public object GetObject(string name)
        {
            Definition definition;
            lock (_sync)
            {
                if (!_definitions.TryGetValue(name, out definition))
                {
                    throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "No object named '{0}' is defined.", name));
                }
            }
            return _create(definition);
        }

        /// <summary>The object declared under the name, which must be of the required type.</summary>
        public object GetObject(string name, Type requiredType)
        {
            object result = GetObject(name);
            if (requiredType != null && !requiredType.IsInstanceOfType(result))
            {
                throw new InvalidCastException(string.Format(CultureInfo.InvariantCulture, "Object '{0}' is not a {1}.", name, requiredType));
            }
            return result;
        }

        /// <summary>
        /// The one declared object of type T, or null when there is none. Where several are of that
        /// type, the one whose id is the type's full name is taken.
        /// </summary>
        public object FindObject(Type type)
        {
            List<Definition> matches;
            lock (_sync)
            {
                matches = _definitions.Values.Where(d => _resolve(d) != null && type.IsAssignableFrom(d.Type)).ToList();
                if (matches.Count > 1 && matches.Any(d => d.Id == type.FullName))
                {
                    matches = matches.Where(d => d.Id == type.FullName).ToList();
                }
            }
            if (matches.Count > 1)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "{0} objects of type {1} are defined.", matches.Count, type));
            }
            return matches.Count == 0 ? null : _create(matches[0]);
        }

        private static Type _resolve(Definition definition)
        {
            if (definition.Type == null)
            {
                definition.Type = Type.GetType(definition.TypeName, false) ?? definition.DeclaringAssembly.GetType(definition.TypeName, false);
            }
            return definition.Type;
        }

        private object _create(Definition definition)
        {
            lock (_sync)
            {
                if (definition.Singleton && definition.Instance != null)
                {
                    return definition.Instance;
                }
                Type type = _resolve(definition);
                if (type == null)
                {
                    throw new TypeLoadException(definition.TypeName);
                }
                object instance = Activator.CreateInstance(type, true);
                if (definition.Singleton)
                {
                    definition.Instance = instance;
                }
                return instance;
            }
        }
    }

    /// <summary>
    /// The application's objects: those declared by the assemblies named in the config file's
    /// appSettings key "BelroTec.Spring.Assemblies" (names separated by ';'), by every assembly
    /// loaded in the application domain and by the assemblies these reference.
    /// </summary>
    public static class AssemblySpringContextManager
    {
        private static readonly SpringContext _context = new SpringContext();
        private static readonly Dictionary<string, SpringContext> _assemblyContexts = new Dictionary<string, SpringContext>(StringComparer.OrdinalIgnoreCase);

        public const string AssembliesSetting = "BelroTec.Spring.Assemblies";

        private static void _readAssemblies()
        {
            string configured = System.Configuration.ConfigurationManager.AppSettings[AssembliesSetting];
            if (!string.IsNullOrEmpty(configured))
            {
                foreach (string name in configured.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    _context.AddAssembly(Assembly.Load(name.Trim()));
                }
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                _context.AddAssembly(assembly);
                if (assembly.IsDynamic)
                {
                    continue;
                }
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    try
                    {
                        _context.AddAssembly(Assembly.Load(reference));
                    }
                    catch (System.IO.IOException)
                    {
                        // a reference that is not deployed declares nothing
                    }
                }
            }
        }

        /// <summary>The context of one assembly, by its name.</summary>
        public static SpringContext GetAssemblyContext(string assemblyName)
        {
            lock (_assemblyContexts)
            {
                SpringContext context;
                if (!_assemblyContexts.TryGetValue(assemblyName, out context))
                {
                    context = new SpringContext();
                    context.AddAssembly(Assembly.Load(assemblyName));
                    _assemblyContexts.Add(assemblyName, context);
                }
                return context;
            }
        }

        /// <summary>The one object of type T.</summary>
        public static T GetObject<T>()
        {
            object result = _context.FindObject(typeof(T));
            if (result == null)
            {
                _readAssemblies();
                result = _context.FindObject(typeof(T));
            }
            if (result == null)
            {
                throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "No object of type {0} is defined.", typeof(T)));
            }
            return (T)result;
        }

        /// <summary>The object declared under the name.</summary>
        public static T GetObject<T>(string name)
        {
            if (!_context.ContainsObject(name))
            {
                _readAssemblies();
            }
            return (T)_context.GetObject(name, typeof(T));
        }
    }

    /// <summary>Gives the application's object of type T.</summary>
    public class GenericSpringObjectFactory<T>
    {
        public T GetObject()
        {
            return AssemblySpringContextManager.GetObject<T>();
        }
    }
}
