/*
 * Wraps a translation memory kept in a single file and exposes its settings, passwords,
 * permissions and language resources through the translation memory interfaces. A nested
 * descriptor owns the service object, which is built from an options dictionary holding the file
 * path. Every password, permission and setup call goes through that service, using the resource
 * token read back from the file's only stored setup. Setup property setters change the cached
 * setup and then call UpdateSetup while holding a lock on the instance. The field group and the
 * language resource group are created lazily, and each language resource writes its changes
 * straight back through the owning memory's service.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Security;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.Core.Serialization;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemory.EditScripts;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Client.Tools;
using Garletor.LanguagePlatform.TranslationMemoryImpl;
using Garletor.LanguagePlatform.Core.Tokenization;
using BelroTec.Api.Security;
using Garletor.FileTypeSupport.Framework.IntegrationApi;

namespace Garletor.TMServer.Client.FileBased
{
	/// <summary>
	/// Identity is the file path: Equals and GetHashCode look only at FilePath, so two instances
	/// opened on the same path compare equal.
	/// </summary>
	internal class FileBasedTranslationMemory : TranslationMemory, IFileBasedTranslationMemory, ITranslationMemory, ITranslationProvider, ISecurityEntity
	{
		#region Fields
		string _tmFilePath;
		FileBasedTranslationMemoryFieldGroup _lazyFieldGroup;
		FileBasedTranslationMemoryLanguageResourceGroup _lazyLanguageResourceGroup;
		/// <summary>
		/// Stays null until a caller sets it; only an explicit false makes StatusInfo report the
		/// memory as unavailable, while null and true defer to the base status.
		/// </summary>
		bool? _isUnlockedWithSufficientPermissions = null;
		#endregion
		/// <summary>
		/// Opens an existing file; the descriptor builds its service with only the file option, so
		/// no schema or setup is created here.
		/// </summary>
		public FileBasedTranslationMemory(string tmFilePath)
			: base( new FileBasedTranslationMemoryDescriptor(tmFilePath) )
		{
			_tmFilePath = tmFilePath;
		}
		
		/// <summary>
		/// Creates a new memory file; the descriptor does all creation work inside the base
		/// constructor call, so an exception there means no instance is returned.
		/// </summary>
		public FileBasedTranslationMemory(
				string tmFilePath,
				string description,
				CultureInfo sourceLanguage,
				CultureInfo targetLanguage,
				FuzzyIndexes indexes,
				BuiltinRecognizers recognizers)
			: base( new FileBasedTranslationMemoryDescriptor(tmFilePath, description, sourceLanguage, targetLanguage, indexes,
			                                                 recognizers) )
		{
			_tmFilePath = tmFilePath;
		}

		#region Internal properties
		/// <summary>
		/// Hides the base Descriptor with the file-based type so members here can reach ServiceImpl
		/// and Unlock; the cast holds because both constructors pass a
		/// FileBasedTranslationMemoryDescriptor.
		/// </summary>
		internal new FileBasedTranslationMemoryDescriptor Descriptor
		{
			get
			{
				return (FileBasedTranslationMemoryDescriptor)base.Descriptor;
			}
		}
		
		/// <summary>
		/// Each read goes through the descriptor's Id, which asks the service for the stored setup,
		/// so every password and permission call below includes that lookup.
		/// </summary>
		internal PersistentObjectToken InternalId
		{
			get
			{
				return Descriptor.Id;
			}
		}

		#endregion
		
		#region IFileBasedTranslationMemory Members
		
		public string FilePath
		{
			get
			{
				return _tmFilePath;
			}
			set
			{
				throw new NotImplementedException();
			}
		}
		
		public bool HasAdministratorPassword
		{
			get
			{
				return Descriptor.ServiceImpl.HasAdministratorPassword(null, InternalId);
			}
		}
		
		public bool HasMaintenancePassword
		{
			get
			{
				return Descriptor.ServiceImpl.HasMaintenancePassword(null, InternalId);
			}
		}
		
		public bool HasReadOnlyPassword
		{
			get
			{
				return Descriptor.ServiceImpl.HasReadOnlyPassword(null, InternalId);
			}
		}
		
		public bool HasReadWritePassword
		{
			get
			{
				return Descriptor.ServiceImpl.HasReadWritePassword(null, InternalId);
			}
		}
		
		public bool IsProtected
		{
			get
			{
				// True when any of the four password kinds is set; each check is a separate
				// service call, and evaluation stops at the first one that returns true.
				return this.HasAdministratorPassword || this.HasMaintenancePassword ||
					this.HasReadWritePassword || this.HasReadOnlyPassword;
			}
		}
		
		/// <summary>
		/// Returns null when the password grants no permission; otherwise returns the access mode
		/// that PermissionConverter maps the permission to.
		/// </summary>
		public TranslationMemoryFileAccessMode? IsPasswordSet(string password)
		{
			Permission p = Descriptor.ServiceImpl.IsPasswordSet(null, InternalId, password);
			if (p == Permission.None)
			{
				return null;
			}
			return PermissionConverter.GetFileAccessMode(p);
		}

		public bool? IsUnlockedWithSufficientPermissions
		{
			get
			{
				return _isUnlockedWithSufficientPermissions;
			}
			set
			{
				_isUnlockedWithSufficientPermissions = value;
			}
		}
		
		public void SetAdministratorPassword(string password)
		{
			Descriptor.ServiceImpl.SetAdministratorPassword(null, InternalId, password);
			// The descriptor's options now carry the new administrator password, and Unlock throws
			// if it yields no permission; the other three password setters leave the options
			// unchanged.
			Descriptor.Unlock(password);
		}
		
		public void SetMaintenancePassword(string password)
		{
			Descriptor.ServiceImpl.SetMaintenancePassword(null, InternalId, password);
		}
		
		public void SetReadOnlyPassword(string password)
		{
			Descriptor.ServiceImpl.SetReadOnlyPassword(null, InternalId, password);
		}
		
		public void SetReadWritePassword(string password)
		{
			Descriptor.ServiceImpl.SetReadWritePassword(null, InternalId, password);
		}
		
		public void Unlock(string password)
		{
			Descriptor.Unlock(password);
		}
		
		/// <summary>
		/// Converts the permission name to flags and tests them against fixed masks, so one
		/// permission can yield several modes. Any value other than None also adds Administrator,
		/// and a converted value of None returns an empty list.
		/// </summary>
		public IList<TranslationMemoryFileAccessMode> GetValidAccessModes(string permission)
		{
			Permission explicitPermission = PermissionConverter.Convert(permission);
			List<TranslationMemoryFileAccessMode> modes = new List<TranslationMemoryFileAccessMode>();
			if (((uint)explicitPermission & 521u) != 0)
				modes.Add(TranslationMemoryFileAccessMode.ReadOnly);
			if (((uint)explicitPermission & 527u) != 0)
				modes.Add(TranslationMemoryFileAccessMode.ReadWrite);
			if (((uint)explicitPermission & 49679u) != 0)
				modes.Add(TranslationMemoryFileAccessMode.Maintenance);
			if (explicitPermission != Permission.None)
				modes.Add(TranslationMemoryFileAccessMode.Administrator);
			return modes;
		}
		
		/// <summary>
		/// Maps the mode to its permission flags and turns those into role names, but only the
		/// first role is checked against the current permissions; an empty or null role list gives
		/// false.
		/// </summary>
		public bool HasAccessModePermission(TranslationMemoryFileAccessMode accessMode)
		{
			Permission p = PermissionConverter.GetExplicitPermissionsInAccessMode(accessMode);
			string[] roles = PermissionConverter.Convert(p);
			if (roles == null || roles.Length == 0)
				return false;
			return HasPermission(roles[0]);
		}
		
		public string Copyright
		{
			get
			{
				return Setup.Copyright;
			}
			set
			{
				// Each setter changes the cached setup and persists it under the instance lock, so
				// two setters cannot interleave one change with another's save.
				lock (this)
				{
					Setup.Copyright = value;
					UpdateSetup();
				}
			}
		}
		
		public DateTime CreationDate
		{
			get
			{
				return Setup.CreationDate;
			}
			set
			{
				lock (this)
				{
					Setup.CreationDate = value;
					UpdateSetup();
				}
			}
		}
		
		public string CreationUserName
		{
			get
			{
				return Setup.CreationUser;
			}
		}
		
		public string Description
		{
			get
			{
				return Setup.Description;
			}
			set
			{
				lock (this)
				{
					Setup.Description = value;
					UpdateSetup();
				}
			}
		}
		
		public DateTime? ExpirationDate
		{
			get
			{
				return Setup.ExpirationDate;
			}
			set
			{
				lock (this)
				{
					Setup.ExpirationDate = value;
					UpdateSetup();
				}
			}
		}
		
		public IFieldGroup FieldGroup
		{
			get
			{
				lock (this)
				{
					// Created once, on the first read; the lock keeps two threads from each
					// creating a separate group.
					if (_lazyFieldGroup == null)
					{
						_lazyFieldGroup = new FileBasedTranslationMemoryFieldGroup(this);
					}
				}
				return _lazyFieldGroup;
			}
		}
		
		public FuzzyIndexes FuzzyIndexes
		{
			get
			{
				return Setup.FuzzyIndexes;
			}
			set
			{
				lock (this)
				{
					Setup.FuzzyIndexes = value;
					UpdateSetup();
				}
			}
		}
		
		public Guid Id
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}
		
		public ILanguageResourceGroup LanguageResourceGroup
		{
			get
			{
				ILanguageResourceGroup group;
				lock (this)
				{
					// Same lazy creation as FieldGroup, except the reference is also read inside
					// the lock.
					if (_lazyLanguageResourceGroup == null)
					{
						_lazyLanguageResourceGroup = new FileBasedTranslationMemoryLanguageResourceGroup(this);
					}
					group = _lazyLanguageResourceGroup;
				}
				return group;
			}
		}
		
		public DateTime? LastRecomputeDate
		{
			get
			{
				return Setup.LastRecomputeDate;
			}
			set
			{
				lock (this)
				{
					Setup.LastRecomputeDate = value;
					UpdateSetup();
				}
			}
		}
		
		public int? LastRecomputeSize
		{
			get
			{
				return Setup.LastRecomputeSize;
			}
			set
			{
				lock (this)
				{
					Setup.LastRecomputeSize = value;
					UpdateSetup();
				}
			}
		}
		
		public BuiltinRecognizers Recognizers
		{
			get
			{
				return Setup.Recognizers;
			}
			set
			{
				lock (this)
				{
					Setup.Recognizers = value;
					UpdateSetup();
				}
			}
		}
		
		public TranslationMemoryStatus TranslationMemoryStatus
		{
			get
			{
				return TranslationMemoryStatus.NotMounted;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		
		public bool ShouldRecomputeFuzzyIndexStatistics()
		{
			// Passes this instance to the helper, which makes the decision.
			return RecomputeStatisticsHelper.ShouldRecomputeFuzzyIndexStatistics(this);
		}

		#endregion
		
		#region ITranslationProvider members
		public override string Uri
		{
			get
			{
				// The provider URI is the plain file path given to the constructor.
				return _tmFilePath;
			}
		}

		public override ProviderStatusInfo StatusInfo
		{
			get
			{
				// For example, after a caller sets IsUnlockedWithSufficientPermissions to false,
				// the status is unavailable with the resource message; null or true returns the
				// base status.
				if (_isUnlockedWithSufficientPermissions.HasValue && !(bool)_isUnlockedWithSufficientPermissions)
					return new ProviderStatusInfo(false, Resources.NotUnlockedWithSufficientPermissions);
				else
					return base.StatusInfo;
			}
		}
		#endregion

		#region ISecurityEntity Members
		
		public object GetAvailablePermissions()
		{
			return GetPermissions();
		}
		
		public bool HasPermission(string role)
		{
			// Fetches the permission flags from the service on every call and converts them to
			// role names. The role must then match one of them exactly, using ordinal string
			// equality.
			string[] perms = GetPermissions();
			return Array.IndexOf(perms, role) != -1;
		}
		
		private Permission GetPermissionsInternal()
		{
			return Descriptor.ServiceImpl.GetPermissions(null, InternalId);
		}
		
		private string[] GetPermissions()
		{
			Permission p = GetPermissionsInternal();
			return PermissionConverter.Convert(p);
		}
		
		public void AssertPermission(string role)
		{
			// Throws a SecurityException without a message whenever the role is not among the
			// current permissions.
			if (!this.HasPermission(role))
			{
				throw new System.Security.SecurityException();
			}
		}
		#endregion
		
		#region IFileBasedTranslationMemory Members
		public override bool Equals(object obj)
		{
			// Any IFileBasedTranslationMemory implementation can be equal to this one. The paths
			// are compared as strings, so paths that differ in case or form are not equal.
			IFileBasedTranslationMemory tm = obj as IFileBasedTranslationMemory;
			if (tm == null)
			{
				return false;
			}
			return object.Equals(tm.FilePath, this.FilePath);
		}
		
		public override int GetHashCode()
		{
			// Matches Equals, which compares only FilePath.
			return this.FilePath.GetHashCode();
		}

		public ITranslationMemoryExporter CreateSynchronousExporter(string tmxFilePath)
		{
			// Each call returns a new TMX exporter bound to this memory and the given target file.
			return new TMXExporter(this, tmxFilePath);
		}

		public TranslationUnit[] PreviewEditTranslationUnitsWithIterator(EditScript editScript, ref RegularIterator iterator)
		{
			throw new NotImplementedException();
		}

		public FieldDefinitions FieldDeclarations
		{
			get
			{
				return Setup.FieldDeclarations;
			}
		}

		public ITranslationMemoryImporter CreateSynchronousImporter(ImportSettings settings, int? chunkSize)
		{
			// Settings are required and are assigned after construction; a null chunkSize selects
			// the importer's own constructor default, otherwise the given value is passed on.
			if (settings == null)
				throw new ArgumentNullException("settings");
			TMXImporter importer = null;
			if (chunkSize != null)
			{
				importer = new TMXImporter(this, (int)chunkSize);
			}
			else
			{
				importer = new TMXImporter(this);
			}
			importer.ImportSettings = settings;
			return importer;
		}

		public IBilingualFileImporter CreateSynchronousBilingualFileImporter(ImportSettings settings, IFilterManager filterManager, int? chunkSize)
		{
			// Same pattern as the TMX importer; filterManager is passed through without any check
			// here.
			if (settings == null)
				throw new ArgumentNullException("settings");
			BilingualFileImporter importer = null;
			if (chunkSize != null)
			{
				importer = new BilingualFileImporter(this, (int)chunkSize);
			}
			else
			{
				importer = new BilingualFileImporter(this);
			}
			importer.FilterManager = filterManager;
			importer.ImportSettings = settings;
			return importer;
		}
		
		#endregion
		
		
		#region ISecurityEntity Members
		
		public void AssertPermission(string role, string resource)
		{
		}
		
		public void AssertViewPermission(string role)
		{
		}
		
		public void AssertAddPermission()
		{
		}
		
		public void AssertDeletePermission()
		{
		}
		
		public void AssertEditPermission()
		{
		}
		#endregion
		#region internal members
		/// <summary>
		/// Owns the service for one file and the options dictionary it was built from; Unlock later
		/// edits that same dictionary.
		/// </summary>
		internal class FileBasedTranslationMemoryDescriptor : ITranslationMemoryDescriptor
		{
			#region Fields
			private string _tmFilePath;
			Garletor.LanguagePlatform.TranslationMemoryImpl.API _service;
			/// <summary>
			/// Keys used here are file, create and pwd.
			/// </summary>
			Dictionary<string, string> _options;
			#endregion
			
			public FileBasedTranslationMemoryDescriptor(string tmFilePath)
			{
				_tmFilePath = tmFilePath;
				_options = new Dictionary<string, string>();
				// Opening sets only the file option.
				_options.Add("file", _tmFilePath);
				_service = new Garletor.LanguagePlatform.TranslationMemoryImpl.API(this._options);
			}
			
			public FileBasedTranslationMemoryDescriptor(
					string tmFilePath,
					string description,
					CultureInfo sourceLanguage,
					CultureInfo targetLanguage,
					FuzzyIndexes indexes,
					BuiltinRecognizers recognizers)
			{
				_tmFilePath = tmFilePath;
				// Makes sure the parent folder exists before the service is built with the create
				// flag.
				Directory.CreateDirectory(Path.GetDirectoryName(tmFilePath));
				_options = new Dictionary<string, string>();
				_options["file"] = tmFilePath;
				_options["create"] = "true";
				_service = new Garletor.LanguagePlatform.TranslationMemoryImpl.API(this._options);
				// A schema is created first, then the setup is registered. Its name is the file
				// name without extension, so C:\tm\Legal.tm gives Legal.
				_service.CreateSchema(null);
				TranslationMemorySetup tmSetup = new TranslationMemorySetup();
				tmSetup.Description = description;
				tmSetup.LanguageDirection = new LanguagePair(sourceLanguage, targetLanguage);
				tmSetup.Name = Path.GetFileNameWithoutExtension(tmFilePath);
				tmSetup.FuzzyIndexes = indexes;
				tmSetup.Recognizers = recognizers;
				// The returned token is set on this local setup object only; Id later reads it
				// back from the service.
				tmSetup.ResourceId = _service.CreateTranslationMemory(null, tmSetup);
			}

			#region ITranslationMemoryDescriptor Members

			public PersistentObjectToken Id
			{
				get
				{
					// Passes false for checkPermissions, unlike the public
					// GetTranslationMemorySetup, which passes true.
					TranslationMemorySetup tmSetup = GetTranslationMemorySetup(false);
					return tmSetup.ResourceId;
				}
			}

			public Container Container
			{
				get { return null; }
			}

			TranslationMemorySetup GetTranslationMemorySetup(bool checkPermissions)
			{
				// The file must hold exactly one setup: none throws ResourceNotFound, and more
				// than one throws InvalidOperationException.
				TranslationMemorySetup[] setups = _service.GetTranslationMemories(null, checkPermissions);
				if (setups == null || setups.Length == 0)
				{
					throw new LanguagePlatformException(ErrorCode.ResourceNotFound);
				}
				else if (setups.Length > 1)
				{
					throw new InvalidOperationException("Storing multiple translation memories in a file-based container is not supported.");
				}
				return setups[0];
			}

			public TranslationMemorySetup GetTranslationMemorySetup()
			{
				return GetTranslationMemorySetup(true);
			}

			public string Name
			{
				get { return Path.GetFileNameWithoutExtension(this._tmFilePath); }
			}

			public ITranslationMemoryService Service
			{
				get { return _service; }
			}

			public void Unlock(string password)
			{
				// Any earlier password is removed first, so a null or empty password leaves no pwd
				// option. The check then runs with the current options; a result of None throws
				// ArgumentException, and the new options stay as set.
				if (_options.ContainsKey("pwd")) _options.Remove("pwd");
				if (!string.IsNullOrEmpty(password)) _options["pwd"] = password;
				if (_service.GetPermissions(null, this.Id) == Permission.None)
					throw new ArgumentException("Invalid password.", "password");
			}
			
			public Garletor.LanguagePlatform.TranslationMemoryImpl.API ServiceImpl
			{
				get
				{
					return _service;
				}
			}

			#endregion

		}
		#endregion
	}

	/// <summary>
	/// Wraps one LanguageResource entity of a memory; setters change the local entity and
	/// immediately push the whole entity to the service.
	/// </summary>
	internal class FileBasedTranslationMemoryLanguageResource : ILanguageResource
	{
		FileBasedTranslationMemory _tm;
		LanguageResource _entity;
		
		/// <summary>
		/// Starts from a fresh entity with only the resource token set.
		/// </summary>
		internal FileBasedTranslationMemoryLanguageResource(FileBasedTranslationMemory tm, PersistentObjectToken token)
		{
			_tm = tm;
			_entity = new LanguageResource();
			_entity.ResourceId = token;
		}

		internal FileBasedTranslationMemoryLanguageResource(FileBasedTranslationMemory tm, LanguageResource entity)
		{
			_tm = tm;
			_entity = entity;
		}
		
		internal PersistentObjectToken Token
		{
			get
			{
				return _entity.ResourceId;
			}
		}

		#region ILanguageResource Members
		
		public Guid Id
		{
			get
			{
				return _entity.ResourceId.Guid;
			}
			set
			{
				throw new NotImplementedException();
			}
		}
		
		public string Name
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}
		
		public string Description
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new NotImplementedException();
			}
		}
		
		public LanguageResourceType Type
		{
			get
			{
				return _entity.Type;
			}
			set
			{
				_entity.Type = value;
				// Each setter saves the whole entity, so changing Type, Culture and Data costs
				// three separate updates.
				_tm.Descriptor.Service.UpdateLanguageResource(null, _entity);
			}
		}
		
		public CultureInfo Culture
		{
			get
			{
				return _entity.Culture;
			}
			set
			{
				_entity.Culture = value;
				_tm.Descriptor.Service.UpdateLanguageResource(null, _entity);
			}
		}
		
		public byte[] Data
		{
			get
			{
				return _entity.Data;
			}
			set
			{
				_entity.Data = value;
				_tm.Descriptor.Service.UpdateLanguageResource(null, _entity);
			}
		}
		
		public Stream ReadData()
		{
			// Returns null when no data is set; otherwise returns a read-only MemoryStream over
			// the current array.
			if (this.Data == null)
			{
				return null;
			}
			return new MemoryStream(this.Data, false);
		}
		
		public void WriteData(Stream stream)
		{
			// The buffer is sized from stream.Length, so the stream must support Length and should
			// be positioned at its start for every byte to be read.
			int len = (int)stream.Length;
			byte[] buf = new byte[len];
			// Read is called until the buffer is full, as a single call may return fewer bytes.
			int offset = 0;
			int read;
			while (offset < len && (read = stream.Read(buf, offset, len - offset)) > 0)
			{
				offset += read;
			}
			// If the stream ends early, the remaining bytes stay zero; the whole buffer is saved
			// through the Data setter, which updates the service.
			this.Data = buf;
		}
		
		public void ResetToDefault()
		{
			// Resetting removes this resource from the memory's language resource group.
			_tm.LanguageResourceGroup.RemoveResource(this);
		}
		
		public bool IsDefault
		{
			get
			{
				// Always false for resources of this class.
				return false;
			}
		}
		
		#endregion
	}
}
