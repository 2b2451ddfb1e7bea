/*
 * Wraps one database server host from the TM server, letting a client create translation memory
 * containers on it and change its name and description. Both operations put CEAF objects into a
 * collection, open an object provider through the inherited Connect, and hand the data to the
 * provider's Execute under a named command. The provider is disposed by a using block after each
 * call. The host info comes from the base class Entity, so Update changes that shared object
 * before calling the server.
 */
using System;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.ObjectModel;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Api.ObjectModel;
using Garletor.TMServer.Entities;

namespace Garletor.TMServer.Client.ServerBased
{
    public class DatabaseServer : TranslationEntity<ITMContainerHostInfo>, IDatabaseServer
    {
        /// <summary>
        /// Leaves no entity behind this instance, so DatabaseServerInfo, ServerName and Provider
        /// have nothing to read.
        /// </summary>
        internal DatabaseServer()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseServer"/> class.
        /// </summary>
        /// <param name="containerHostInfo"></param>
        /// <param name="translationMemoryServer"></param>
        internal DatabaseServer(ITMContainerHostInfo containerHostInfo,
            TranslationProviderServer translationMemoryServer)
            : base(containerHostInfo, translationMemoryServer)
        {}

        /// <summary>
        /// Returns the same object as Entity rather than a copy, which is why the assignments in
        /// Update change the entity held by this instance.
        /// </summary>
        internal ITMContainerHostInfo DatabaseServerInfo
        {
            get { return Entity; }
        }

        #region IDatabaseServer Members

        public ITranslationMemoryContainer CreateTranslationMemoryContainer(
            string name, string description, string databaseName, string userName, string password)

        {
            // Only name and databaseName are checked; both null and "" raise
            // ArgumentNullException, while description, userName and password pass through
            // unchecked.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            if (string.IsNullOrEmpty(databaseName))
            {
                throw new ArgumentNullException("databaseName");
            }

            TMContainerInfo tmInfo = new TMContainerInfo();
            // The container takes the host's organization, and its parent is set to the host's
            // UniqueId so that it sits under this server; its own id is a fresh random Guid.
            tmInfo.OrganizationGuid = DatabaseServerInfo.OrganizationGuid;
            tmInfo.ParentGuid = DatabaseServerInfo.UniqueId;
            tmInfo.UniqueId = Guid.NewGuid();
            tmInfo.Name = name;
            tmInfo.Description = description;
            tmInfo.DatabaseName = databaseName;

            // The container info is serialized to XML and bundled with the credentials in
            // ContainerSetupInfo, which becomes the argument of the create command.
            ICeafObjectCollection ceafCreateCollection = GenericObjectModelManager.CreateCeafObjectCollection();
            ceafCreateCollection.Add(tmInfo);
            ContainerSetupInfo containerInfo = new ContainerSetupInfo(
                userName, password, ceafCreateCollection.ToXml());

            using (IObjectProvider hostInstance = this.Connect<IObjectProvider>())
            {
                hostInstance.Execute("garletor.tm.createcontainer", null, null, containerInfo);
            }

            // Built from the local tmInfo rather than from a server reply, so it carries the Guid
            // generated above.
            return new TranslationMemoryContainer(tmInfo, TranslationProviderServer);
        }

        public void Delete()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Update(string name, string description)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            // Name and Description are changed locally before the server call, so if Execute
            // throws, the entity still holds the new values.
            DatabaseServerInfo.Name = name;
            DatabaseServerInfo.Description = description;

            ICeafObjectCollection ceafCreateCollection = GenericObjectModelManager.CreateCeafObjectCollection();
            ceafCreateCollection.Add(DatabaseServerInfo);
            using (IObjectProvider hostInstance = this.Connect<IObjectProvider>())
            {
                // Unlike create, the collection object itself is passed here, not its XML.
                hostInstance.Execute("garletor.tm.registerdbsrv", null, null, ceafCreateCollection);
            }
        }

        public string ServerName
        {
            get { return Entity.ServerName; }
        }

        public string Provider
        {
            get { return Entity.Provider; }
        }
        #endregion
    }
}
