/*
 * Holds the translation memory an import or export works on, gives its identity as a persistent
 * token built on first access from the TM's Id, and keeps a chunk size that derived classes set
 * through a clamping method.
 */
using System;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;

namespace Garletor.TMServer.Client.Tools
{
	/// <summary>
	/// Base class for import / export operations.
	/// </summary>
	public class ImportExportBase
	{
		#region Public Constants

		public const int _DefaultChunkSize = 25;
		public const int _MaxChunkSize = 200;

		#endregion Public Constants

		#region Public Methods


		/// <summary>
		/// The resource ID (the identity of the translation memory)
		/// </summary>
		public PersistentObjectToken ResourceId
		{
			get
			{
				// Built once and cached, so a later change to the TM's Id is not reflected.
				if (_resourceId == null)
				{
					_resourceId = new PersistentObjectToken();
					_resourceId.Guid = TranslationMemory.Id;
				}
				return _resourceId;
			}
		}

		public ImportExportBase(
			ITranslationMemory translationMemory)
		{
			_TranslationMemory = translationMemory;
		}

		public ITranslationMemory TranslationMemory
		{
			get
			{
				return _TranslationMemory;
			}
		}

		#endregion Public Methods

		#region Public Delegates

		/// <summary>
		/// Import Progress Handler Delegate
		/// </summary>
		public delegate Response ImportProgressHandler(
			ImportResults batchResults,
			ImportStatistics overallResults);

		#endregion Public Delegates

		#region Protected Methods

		/// <summary>
		/// Clamps the value: 0 or any negative gives 25, 500 gives 200, and 50 stays 50.
		/// </summary>
		protected void SetChunkSize(int chunkSize)
		{
			if (chunkSize <= 0)
			{
				_ChunkSize = ImportExportBase._DefaultChunkSize;
				return;
			}
			if (chunkSize > ImportExportBase._MaxChunkSize)
			{
				_ChunkSize = ImportExportBase._MaxChunkSize;
				return;
			}
			_ChunkSize = chunkSize;
		}

		#endregion Protected Methods

		#region Protected Fields

		protected int _ChunkSize;

		#endregion Protected Fields

		#region Private Fields

		private PersistentObjectToken _resourceId = null;
		protected ITranslationMemory _TranslationMemory = null;

		#endregion Private Fields
	}
}
