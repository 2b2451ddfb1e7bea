using System;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer;
using Garletor.TMServer.Entities;

namespace Garletor.TMServer.Client.ServerBased
{
	/// <summary>
	/// Base for clients of one server-side translation memory; derived classes read its token,
	/// organisation, container and resource id from the members below.
	/// </summary>
	abstract class TranslationMemoryClient : TranslationClientBase
	{
		private readonly TranslationMemory _translationMemory;
		private readonly TMToken _tmToken;

		#region Construction
		/// <summary>
		/// Leaves both fields null, so the protected members below fail if used on an instance
		/// built this way.
		/// </summary>
		internal TranslationMemoryClient()
		{
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="TranslationMemoryClient"/> class.
		/// </summary>
		/// <param name="translationMemory">
		/// The corresponding TranslationMemory server object.
		/// </param>
		/// <param name="translationMemoryServer">
		/// The client object to be used for client-server communication.
		/// </param>
		public TranslationMemoryClient(TranslationMemory translationMemory, TranslationProviderServer translationMemoryServer)
			: base(translationMemoryServer)
		{
			// Checked before the base call's result is used, since every protected member
			// dereferences this object.
			if (translationMemory == null)
			{
				throw new ArgumentNullException("translationMemory");
			}

			_translationMemory = translationMemory;
			// The token is filled once here from the setup info; later changes to that setup are
			// not reflected in it.
			_tmToken = new TMToken();
			_translationMemory.SetupInfo.PopulateTMObjectContext(_tmToken);
		}
		#endregion

		#region Private Members
		/// <summary>
		/// Gets the TMToken information for the TranslationMemory object
		/// represented by this instance.
		/// </summary>
		protected TMToken TMToken
		{
			get
			{
				return _tmToken;
			}
		}

		/// <summary>
		/// Gets the organization unique id which uniquely identifies the organization
		/// to which the translation memory represented by this client instance belongs.
		/// </summary>
		protected Guid TMOrganizationId
		{
			// Read from the setup info on every call, unlike the token, which is fixed at
			// construction.
			get
			{
				return _translationMemory.SetupInfo.OrganizationId;
			}
		}

		/// <summary>
		/// Gets the container unique id which uniquely identifies the container to
		/// which the translation memory represented by this client instance belongs.
		/// </summary>
		protected Guid TMContainerId
		{
			get
			{
				return _translationMemory.ContainerId;
			}
		}

		/// <summary>
		/// Gets the unique object token which uniquely identifies the translation memory
		/// represented by this client instance on the server.
		/// </summary>
		protected PersistentObjectToken TMPersistentObjectToken
		{
			get
			{
				return _translationMemory.SetupInfo.TranslationMemorySetup.ResourceId;
			}
		}
		#endregion
	}
}
