using System;
using System.Globalization;
using System.Text;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Entities.Instance;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api;
using BelroTec.Globalization;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// Maintains a cache of all language identifiers available on the server.
	/// </summary>
	public static class BusinessLanguageCache
	{
		/// <summary>
		/// Indicates whether the cache has been populated.
		/// </summary>
		public static bool IsInitialized => _isInitialized;

		/// <summary>
		/// Populates the cache of language identifiers from the server.
		/// </summary>
		/// <param name="serverConnection">The server connection to use.</param>
		/// <exception cref="ArgumentNullException">When serverConnection is null.</exception>
		public static void Initialize(IServerConnection serverConnection)
		{
			// The null check happens before the lock, so a bad argument is reported even when the
			// cache is already filled.
			if (serverConnection == null)
			{
				throw new ArgumentNullException("serverConnection");
			}

			lock (_lock)
			{
				// Only the first successful call fills the cache. Later calls return here, even
				// with a different connection.
				if (_isInitialized)
				{
					return;
				}

				ICeafObjectCollection langColl = null;
				// The provider is disposed before the collection is enumerated, so the enumeration
				// below must not depend on the provider staying open.
				using (var obpro = serverConnection.CreateInstanceProvider<IObjectProvider>())
				{
					langColl = obpro.GetObjectCollection(serverConnection.CurrentIdentity.ParentGuid,
					serverConnection.CurrentIdentity.ParentGuid,
					CeafManagers.QueryManager.CreateQuery(SearchScope.Parent, QueryOptions.None, "lang"));
				}

				// A null collection still marks the cache as initialized, so an empty cache is
				// never refilled by a later call.
				if (langColl != null)
				{
					var enm = langColl.GetEnumerator<ICeafLanguage>("lang");
					while (enm.MoveNext())
					{
						// The key is built from the language code and the country code, joined by
						// a dash and upper-cased. For example, "en" and "us" give "EN-US".
						string isoAbbreviation = String.Format("{0}-{1}", enm.Current.GetString("langLangCode"),
						enm.Current.GetString("langCountryCode")).ToUpperInvariant();
						_cache.Add(new CeafLanguageId(enm.Current.UniqueId, enm.Current.LCID, isoAbbreviation, enm.Current));
					}
				}
				_isInitialized = true;
			}
		}

		/// <summary>
		/// Returns the identifier corresponding to the specified ISO language string.
		/// </summary>
		/// <param name="isoAbbreviation">The ISO language string to locate, e.g. "en", "fr" etc.</param>
		public static CeafLanguageId Search(string isoAbbreviation)
		{
			// Before Initialize has run, these lookups go against an empty cache.
			return _cache.Lookup(isoAbbreviation);
		}

		/// <summary>
		/// Returns the identifier corresponding to the specified lcid
		/// </summary>
		/// <param name="lcid">The lcid to locate, e.g. 1033, 1036 etc.</param>
		public static CeafLanguageId Search(int lcid)
		{
			return _cache.Lookup(lcid);
		}

		/// <summary>
		/// Returns the identifier corresponding to the specified Culture info object.
		/// </summary>
		/// <param name="culture">Culture Info to locate, e.g. CultureInfo(1033), etc.</param>
		public static CeafLanguageId Search(CultureInfo culture)
		{
			return _cache.Lookup(culture);
		}

		/// <summary>
		/// Returns the identifier corresponding to the specified language object.
		/// </summary>
		/// <param name="language">Language object to locate, e.g. new Language("en-EN") , etc.</param>
		public static CeafLanguageId Search(Language language)
		{
			return _cache.Lookup(language);
		}

		private static readonly CeafLanguageIdCache _cache = new CeafLanguageIdCache();
		// ReSharper disable once InconsistentNaming
		private static readonly object _lock = new object();
		private static bool _isInitialized;
	}
}
