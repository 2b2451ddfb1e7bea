using System;
using BelroTec.Configuration.Spring;
using Garletor.Enterprise.Api.Connection;

namespace Garletor.Enterprise.Api.Factories
{
    /// <summary>
    /// Creates connection objects from Spring definitions. Whether each call returns a new object
    /// depends on those definitions.
    /// </summary>
    public static class ServerConnectionFactory
    {
        /// <summary>
        /// Static readonly, so one factory per interface is shared by all callers.
        /// </summary>
        private static readonly GenericSpringObjectFactory<IServerConnection> _garletorServerConnectionFactory = 
            new GenericSpringObjectFactory<IServerConnection>();

        private static readonly GenericSpringObjectFactory<IServerConnectionProfile> _garletorServerConnectionProfileFactory =
            new GenericSpringObjectFactory<IServerConnectionProfile>();

        //
        // Public methods
        //

        /// <summary>
        /// Creates the <see cref="IServerConnection" />.
        /// </summary>
        /// <returns>A new <see cref="IServerConnection" /> object instance.</returns>
        public static IServerConnection Create()
        {
            return ServerConnectionFactory._garletorServerConnectionFactory.GetObject();
        }
     
        /// <summary>
        /// Creates a <see cref="IServerConnectionProfile"/> objec.
        /// </summary>
        /// <returns>A new <see cref="IServerConnectionProfile"/> object instance.</returns>
        public static IServerConnectionProfile CreateServerConnectionProfile()
        {
            return ServerConnectionFactory._garletorServerConnectionProfileFactory.GetObject();
        }

        /// <summary>
        /// Create a <see cref="IAbstractServerConnection"/> object. The result should be casted to suitable interface type.
        /// </summary>
        /// <param name="serverConnectionInterfaceTypeName">Fully qualified type name e.g. "Garletor.FileTypeRegistry.Api.Connection.IFileTypeRegistryServerConnection, Garletor.FileTypeRegistry.Api"</param>
        /// <returns></returns>
        public static IAbstractServerConnection Create(string serverConnectionInterfaceTypeName)
        {
            // Accepts only "type name, assembly name" with exactly one comma. For example,
            // "Ns.IFoo, Ns.Api" gives type "Ns.IFoo" and assembly "Ns.Api". Names that include
            // Version or Culture parts are rejected. A null name throws NullReferenceException.
            string[] parts = serverConnectionInterfaceTypeName.Split(new [] {','});
            if (parts.Length != 2)
            {
                throw new ArgumentException("Expected partial type name in the form 'type name, assembly name'.", "serverConnectionInterfaceTypeName");
            }
            string typeName = parts[0].Trim();
            string assemblyFileName = parts[1].Trim();

            // Get configuration context and get strong-typed object from it.
            var context = AssemblySpringContextManager.GetAssemblyContext(assemblyFileName);
            return (IAbstractServerConnection)context.GetObject(typeName, typeof(IAbstractServerConnection));
        }
    }
}
