/*
 * Serves a built-in language resource whose bytes and name come from a
 * ResourceFileResourceAccessor, keyed by culture, resource type and a fixed default flag. Both
 * values are fetched on first use and then cached. After construction the object is read-only:
 * every setter, WriteData and ResetToDefault throw InvalidOperationException or
 * NotImplementedException.
 */
using System;
using System.IO;
using System.Globalization;

using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.LanguagePlatform.Core.Resources;
using BelroTec.Globalization;

namespace Garletor.TMServer.Client
{
	internal class DefaultLanguageResource : ILanguageResource
	{
		#region Private Members	
		/// <summary>
		/// Passed as the last argument of both accessor lookups, and reported by IsDefault.
		/// </summary>
		private const bool _isDefault = true;
		private string _lazyResourceName;

		private LanguageResourceType _resourceType;
		private CultureInfo _culture;

		private ResourceFileResourceAccessor _accessor;
		private byte[] _lazyData;
		#endregion

		#region Constructors
		public DefaultLanguageResource( LanguageResourceType resourceType, 
										CultureInfo culture,
										ResourceFileResourceAccessor accessor)
		{
			_resourceType = resourceType;
			_culture = culture;
			_accessor = accessor;
		}
		#endregion

		#region ILanguageResource Members		
		public CultureInfo Culture
		{
			get
			{
				return _culture;
			}
			set
			{
				throw new InvalidOperationException();
			}
		}

		public byte[] Data
		{
			get
			{
				// The lock makes concurrent first reads fetch the data only once. A null result is
				// not cached, so the accessor is asked again on the next read.
				lock (this)
				{	
					if (_lazyData == null)
					{	
						_lazyData = _accessor.GetResourceData(_culture, _resourceType, _isDefault);
					}
					return _lazyData;
				}
			}
			set
			{
				throw new InvalidOperationException();
			}
		}

		public void ResetToDefault()
		{
			throw new InvalidOperationException();
		}

		public string Description
		{
			get
			{
				throw new NotImplementedException();
			}
			set
			{
				throw new InvalidOperationException();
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

		private string ResourceName
		{
			get
			{
				// Fetched on first read and cached while non-null; unlike Data, this path takes no
				// lock.
				if (_lazyResourceName == null)
				{	
					_lazyResourceName = _accessor.GetResourceName(_culture, _resourceType, _isDefault);
				}
				return _lazyResourceName;
			}
		}

		public string Name
		{
			get
			{
				return ResourceName;
			}
			set
			{	
				throw new NotImplementedException();
			}
		}

		public Stream ReadData()
		{
			// Reading Data may trigger the lazy fetch. The returned stream is non-writable and
			// sits over the cached array.
			if (Data == null)
			{
				return null;
			}
			return new MemoryStream(Data, false);
		}

		public bool IsDefault
		{
			get
			{
				return _isDefault;
			}
		}

		public LanguageResourceType Type
		{
			get
			{
				return _resourceType;
			}
			set
			{
				throw new InvalidOperationException();
			}
		}

		public void WriteData(Stream stream)
		{
			throw new InvalidOperationException();
		}
		#endregion
	}
}
