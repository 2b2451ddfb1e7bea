using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Providers;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.LanguagePlatform.TranslationMemoryApi.Extensions;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.Core.Tokenization;
using BelroTec.PluginFramework;

namespace Garletor.TMServer.Client.ServerBased
{
	/// <summary>
	/// Implementation of the ITranslationProviderManager interface.
	/// </summary>
	public class TranslationProviderManager : ITranslationProviderManager
	{
		#region Public Constructors

		public TranslationProviderManager()
		{
		}
		
		#endregion Public Constructors

		#region ITranslationProviderManager Implementation

		/// <summary>
		/// Create a connection to the Studio 2009 Translation Memory Server.
		/// </summary>
		/// <param name="connection">The connection description.</param>
		/// <returns>A server object.</returns>
		public ITranslationProviderServer Connect(IServerConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			
			return new TranslationProviderServer(connection);
		}

		/// <summary>
		/// Create a local translation memory.
		/// </summary>
		/// <param name="filePath">the file to store to.</param>
		/// <param name="description">a textual description of the translation memory.</param>
		/// <param name="sourceLanguage">The source language of the translation memory.</param>
		/// <param name="targetLanguage">The target language of the translation memory.</param>
		/// <param name="indexes">what fuzzy indexes to build in the translation memory file.</param>
		/// <param name="recognizers">any built-in recognizers to use when building the fuzzy indexes.</param>
		/// <returns>A file-based translation memory.</returns>
		public IFileBasedTranslationMemory CreateFileBasedTranslationMemory(
			string filePath, 
			string description, 
			CultureInfo sourceLanguage, 
			CultureInfo targetLanguage, 
			FuzzyIndexes indexes, 
			BuiltinRecognizers recognizers)
		{
			return new FileBased.FileBasedTranslationMemory(
				filePath,
				description,
				sourceLanguage,
				targetLanguage,
				indexes,
				recognizers);
		}

		/// <summary>
		/// Open a local translation memory file.
		/// </summary>
		/// <param name="pathToFile">the path to the file.</param>
		/// <returns>The opened translation memory.</returns>
		public IFileBasedTranslationMemory OpenFileBasedTranslationMemory(
			string pathToFile)
		{
			return OpenFileBasedTranslationMemory(pathToFile, true);
		}

		/// <summary>
		/// Open a local translation memory file.
		/// </summary>
		/// <param name="pathToFile">the path to the file.</param>
		/// <param name="validate">whether to check that the file exists.</param>
		/// <returns>The opened translation memory.</returns>
		public IFileBasedTranslationMemory OpenFileBasedTranslationMemory(
			string pathToFile,
			bool validate)
		{
			// An empty path is rejected the same way as null, with an ArgumentNullException rather
			// than an ArgumentException.
			if (string.IsNullOrEmpty(pathToFile))
			{
				throw new ArgumentNullException("pathToFile");
			}
			// With validate false a missing file is passed on unchecked, so the failure, if any,
			// comes from the memory constructor instead of this method.
			if (validate && !File.Exists(pathToFile))
			{
				throw new FileNotFoundException();
			}

			return new FileBased.FileBasedTranslationMemory(pathToFile);
		}

        /// <summary>
        /// Open a server-based translation memory.
        /// </summary>
		/// <param name="connection">Server connection to use.</param>
        /// <param name="translationMemoryId">The UUID of the TM to open.</param>
        /// <returns>An IServerBasedTranslationMemory object.</returns>
        public IServerBasedTranslationMemory OpenServerBasedTranslationMemory(IServerConnection connection, Guid translationMemoryId)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            // Guid.Empty is treated as a missing identifier and reported as an
            // ArgumentNullException.
            if (translationMemoryId == System.Guid.Empty)
            {
                throw new ArgumentNullException("translationMemoryId");
            }

            // Each call makes a new server object for the connection; nothing is cached between
            // calls.
            ITranslationProviderServer tps = Connect(connection);
            return tps.GetTranslationMemory(translationMemoryId);
        }

		/// <summary>
		/// Open a server-based translation memory.
		/// </summary>
		/// <param name="connection">Server connection to use.</param>
		/// <param name="translationMemoryId">The UUID of the TM to open.</param>
		/// <param name="name">The name of the TM.</param>
		/// <param name="organizationId">The UUID of the Organization that owns the TM.</param>
		/// <returns>An IServerBasedTranslationMemory object.</returns>
        public IServerBasedTranslationMemory OpenServerBasedTranslationMemory(IServerConnection connection, Guid translationMemoryId, string name, Guid organizationId)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			// Same rule as the two-argument overload: Guid.Empty counts as no identifier, while
			// name and organizationId are passed on unchecked.
			if (translationMemoryId == System.Guid.Empty)
			{
				throw new ArgumentNullException("translationMemoryId");
			}

			ITranslationProviderServer tps = Connect(connection);
			return tps.GetTranslationMemory(translationMemoryId, name, organizationId);
		}
		
		/// <summary>
		/// Create a new cascade object.
		/// </summary>
		/// <param name="id">The uuid for the translation provider cascade.</param>
		/// <param name="name">The user readable name of the cascade.</param>
		/// <param name="languagePair">The languages for the cascade.</param>
		/// <returns>A new cascade object.</returns>
		public ITranslationProviderCascade CreateTranslationProviderCascade(
			Guid id,
			string name,
			LanguagePair languagePair)
		{
			// An empty id and a null name or language pair are all refused before the cascade is
			// built; an empty name string is allowed.
			if (id == System.Guid.Empty)
			{
				throw new ArgumentNullException("id");
			}
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			if (languagePair == null)
			{
				throw new ArgumentNullException("languagePair");
			}

			return new FileBased.LocalTranslationProviderCascade(
				id,
				name,
				languagePair);
        }

        /// <summary>
        /// Create a file-based language resource group template
        /// </summary>
        /// <returns>Newly created group template</returns>
        public IFileBasedLanguageResourceGroupTemplate CreateFileBasedLanguageResourceGroupTemplate()
        {
            return new FileBased.FileBasedLanguageResourceGroupTemplate();
        }

        /// <summary>
        /// Create a translation memory for a translation memory template
        /// </summary>
        /// <param name="name">The name of the translation memory</param>
        /// <returns>Newly created translation memory template</returns>
        public ITranslationMemoryTemplate CreateTranslationMemoryTemplate(string name)
        {
            return new FileBased.FileBasedTranslationMemoryTemplate(name);
        }

        /// <summary>
        /// Opens a file-based language resource group template from a file
        /// </summary>
        /// <param name="filePath">The path to the file to open</param>
        /// <returns>Newly opened group template</returns>
        public IFileBasedLanguageResourceGroupTemplate OpenFileBasedLanguageResourceGroupTemplate(string filePath)
        {
            return new FileBased.FileBasedLanguageResourceGroupTemplate(filePath);
        }

        /// <summary>
        /// Opens a translation memory template from a file
        /// </summary>
        /// <param name="filePath">The path to the file to open</param>
        /// <returns>Newly opened translation memory template</returns>
        public ITranslationMemoryTemplate OpenTranslationMemoryTemplate(string filePath)
        {
            // The stream is closed as soon as the template constructor returns, so the template
            // must read everything it needs while it is being built.
            using (FileStream stream = File.OpenRead(filePath))
            {
                return new FileBased.FileBasedTranslationMemoryTemplate(stream);
            }
        }

		public ITranslationProviderFactory[] TranslationProviderFactories
		{
			get
			{
				// The factory list is rebuilt from the plugin registry on every read, so each
				// access creates new factory instances.
				IExtensionPoint extensionPoint = PluginManager.DefaultPluginRegistry.GetExtensionPoint<TranslationProviderFactoryAttribute>();

				List<ITranslationProviderFactory> factories = new List<ITranslationProviderFactory>();

				ITranslationProviderFactory factory;
				foreach(IExtension extension in extensionPoint.Extensions)
				{	
					factory = extension.CreateInstance() as ITranslationProviderFactory;

					// One extension of the wrong type makes the whole property throw, rather than
					// being skipped.
					if (factory == null)
					{
						throw new Exception("Factory is not of the expected type.");
					}

					factories.Add(factory);
				}

				return factories.ToArray();
			}
		}

		/// <summary>
		/// The accessor owned by this translation provider manager.
		/// </summary>
		public static ResourceFileResourceAccessor Accessor
		{
			get
			{
				return _accessor;
			}
		}

		#region IMachineTranslationProvider Members

		public IMachineTranslationServerConnection CreateMachineTranslationServerConnection()
		{
			return new MachineTranslation.MachineTranslationServerConnection();
		}

		public IMachineTranslationServer Connect(
			IMachineTranslationServerConnection serverConnection,
			LanguagePair languageDirection)
		{
			// Only the connection is checked; a null language direction is passed on to the server
			// object.
			if (serverConnection == null)
			{
				throw new ArgumentNullException("serverConnection");
			}
			
			return new MachineTranslation.MachineTranslationServer(
				serverConnection,
				languageDirection);
		}

		public IDefaultLanguageResourceProvider GetDefaultLanguageResourceProvider()
		{
			return new DefaultLanguageResourceProvider();
		}

		#endregion

        #endregion ITranslationProviderManager Implementation

		#region Private Static Fields

		/// <summary>
		/// One accessor is shared by every manager instance, because it lives in a static field.
		/// </summary>
		private static ResourceFileResourceAccessor _accessor = 
			new ResourceFileResourceAccessor();

		#endregion Private Static Fields
	}
}
