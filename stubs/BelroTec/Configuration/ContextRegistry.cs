// Stand-in for Spring.NET's application context registry (Spring.Context, Spring.Context.Support):
// the application context is the platform's object registry (BelroTec.Configuration.Spring), so
// the objects are those declared in the assemblies' embedded objects.xml resources.
using BelroTec.Configuration.Spring;

namespace Spring.Context
{
    public interface IApplicationContext
    {
        /// <summary>The object declared under the name.</summary>
        object GetObject(string name);
    }
}

namespace Spring.Context.Support
{
    public static class ContextRegistry
    {
        private static readonly IApplicationContext _context = new RegistryContext();

        public static IApplicationContext GetContext()
        {
            return _context;
        }

        private sealed class RegistryContext : IApplicationContext
        {
            public object GetObject(string name)
            {
                return AssemblySpringContextManager.GetObject<object>(name);
            }
        }
    }
}
