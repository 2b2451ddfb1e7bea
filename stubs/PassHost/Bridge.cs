// Part of the host stand-in: binds the bridge's PAIFN_ entry points by name, as the host binds a
// native module's exports, and passes pointers the way the host does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace PassHost
{
    public unsafe class Bridge
    {
        private readonly Type _module;
        private readonly List<GCHandle> _handles = new List<GCHandle>();
        private readonly Dictionary<string, DynamicMethod> _stubs = new Dictionary<string, DynamicMethod>();

        /// <summary>Loads the bridge assembly (Internal.dll) from the folder.</summary>
        public Bridge(string folder)
        {
            Assembly bridge = Assembly.LoadFrom(Path.Combine(folder, "Internal.dll"));
            _module = bridge.GetType("Module1", true);
        }

        /// <summary>The names of every PAIFN_ entry point.</summary>
        public List<string> EntryPoints()
        {
            List<string> names = new List<string>();
            foreach (MethodInfo method in _module.GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            {
                if (method.Name.StartsWith("PAIFN_") && !names.Contains(method.Name))
                {
                    names.Add(method.Name);
                }
            }
            names.Sort(StringComparer.Ordinal);
            return names;
        }

        /// <summary>
        /// Calls an entry point or forwarder by name. An IntPtr argument goes to a pointer
        /// parameter as that pointer.
        /// </summary>
        public int Call(string name, params object[] args)
        {
            DynamicMethod stub;
            if (!_stubs.TryGetValue(name, out stub))
            {
                stub = Bind(name);
                _stubs[name] = stub;
            }
            ParameterInfo[] parameters = stub.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                values[i] = Convert.ChangeType(args[i], parameters[i].ParameterType);
            }
            try
            {
                return (int)stub.Invoke(null, values);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        /// <summary>
        /// A call stub with IntPtr in place of each pointer parameter: a native caller passes
        /// addresses, and at the machine level the two are the same.
        /// </summary>
        private DynamicMethod Bind(string name)
        {
            MethodInfo method = _module.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (method == null)
            {
                throw new MissingMethodException("Module1", name);
            }
            ParameterInfo[] parameters = method.GetParameters();
            Type[] types = new Type[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                types[i] = parameters[i].ParameterType.IsPointer ? typeof(IntPtr) : parameters[i].ParameterType;
            }
            DynamicMethod stub = new DynamicMethod(name, method.ReturnType, types, typeof(Bridge).Module, true);
            ILGenerator il = stub.GetILGenerator();
            for (int i = 0; i < types.Length; i++)
            {
                il.Emit(OpCodes.Ldarg, i);
            }
            il.Emit(OpCodes.Call, method);
            il.Emit(OpCodes.Ret);
            return stub;
        }

        /// <summary>The pointer under which the host hands one of its objects to the bridge.</summary>
        public IntPtr Handle(object hostObject)
        {
            GCHandle handle = GCHandle.Alloc(hostObject);
            _handles.Add(handle);
            return GCHandle.ToIntPtr(handle);
        }

        /// <summary>A native string the host passes as char*; freed by the caller.</summary>
        public static IntPtr String(string text)
        {
            return Marshal.StringToHGlobalUni(text);
        }
    }
}
