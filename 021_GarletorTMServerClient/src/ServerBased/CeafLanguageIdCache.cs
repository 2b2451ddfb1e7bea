using System;
using System.Collections.Generic;
using System.Globalization;
using BelroTec.Globalization;
using Garletor.Enterprise.Api;
using Garletor.Enterprise.Api.Connection;
using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.Factories;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;

namespace Garletor.TMServer.Client.ServerBased
{
    /// <summary>
    /// Provides access to the GUIDs of CEAF languages.
    /// Caches the information as a static member for better performance.
    /// </summary>
    public static class CeafLanguageIdCache
    {
        /// <summary>
        /// Both maps are process-wide, filled once and never refreshed. The first caller's
        /// organization decides their contents for every later caller.
        /// </summary>
        private static Dictionary<int, Guid> _lcidMap = null;
        private static Dictionary<string, Guid> _isoMap = null;

        /// <summary>
        /// Guards both building the maps and reading from them, so a lookup never sees a half-built
        /// map.
        /// </summary>
        private static readonly object _mapLock = new object();

        /// <summary>
        /// Iterate over key/value pairs where key=LCID and value=CEAF Guid for that Language.
        /// </summary>
        public static IEnumerator<KeyValuePair<int, Guid>> GetLcidItterator(IServerConnection serverConnection, Guid organizationId)
        {
            lock (_mapLock)
            {
                // With an empty organization, the languages are fetched for the connection
                // identity's parent instead. The provider is created here, so it is disposed after
                // use.
                if (_lcidMap == null)
                    _initMaps(serverConnection.CreateInstanceProvider<IObjectProvider>(),
                        // If no org provided, fetch global Languages using organization of current Server.
                        organizationId != Guid.Empty ? organizationId : serverConnection.CurrentIdentity.ParentGuid, true);
            }

            return _lcidMap.GetEnumerator();
        }

        /// <summary>
        /// Iterate over key/value pairs where key=ISOAbbreviation and value=CEAF Guid for that Language.
        /// </summary>
        public static IEnumerator<KeyValuePair<string, Guid>> GetIsoAbbreviationItterator(IServerConnection serverConnection, Guid organizationId)
        {
            lock (_mapLock)
            {
                if (_isoMap == null)
                    _initMaps(serverConnection.CreateInstanceProvider<IObjectProvider>(),
                        // If no org provided, fetch global Languages using organization of current Server.
                        organizationId != Guid.Empty ? organizationId : serverConnection.CurrentIdentity.ParentGuid, true);
            }

            return _isoMap.GetEnumerator();
        }

        /// <summary>
        /// Maps TMServer language to its CEAF id. 
        /// </summary>
        public static Guid? ToCeafLanguageId(
            IServerConnection serverConnection, Language language)                            
        {
            // The provider created from the connection is disposed after the query (true), and the
            // organization comes from the current identity.
            return ToCeafLanguageId(
                serverConnection.CreateInstanceProvider<IObjectProvider>(),
                serverConnection.CurrentIdentity.ParentGuid, true,
                language);
        }

        /// <summary>
        /// Maps the language to its CEAF id. Takes a BelroTec.Globalization.Language as parameter.
        /// </summary>
        public static Guid? ToCeafLanguageId(IObjectProvider objectProvider, Guid organizationId, bool disposeProvider, Language language)
        {
            return ToCeafLanguageId(objectProvider, organizationId, disposeProvider, language.IsoAbbreviation);
        }

        /// <summary>
        /// Maps the language to its CEAF id. Takes a System.Globalization.CultureInfo as first parameter.
        /// </summary>
        public static Guid? ToCeafLanguageId(
            IServerConnection serverConnection, CultureInfo cultureInfo)
        {
            return ToCeafLanguageId(
                serverConnection.CreateInstanceProvider<IObjectProvider>(),                
                serverConnection.CurrentIdentity.ParentGuid, true, cultureInfo.LCID);
        }
        
        /// <summary>
        /// Maps the language to its CEAF id. Takes a System.Globalization.CultureInfo as first parameter.
        /// </summary>
        public static Guid? ToCeafLanguageId(
            IObjectProvider objectProvider, Guid organizationId, bool disposeProvider, CultureInfo cultureInfo)
        {
            return ToCeafLanguageId(objectProvider, organizationId, disposeProvider, cultureInfo.LCID);
        }
        
        /// <summary>
        /// Maps the language to its CEAF id. Takes the iso abbreviation as the first parameter.
        /// </summary>
        public static Guid? ToCeafLanguageId(
            IServerConnection serverConnection, string isoAbbreviation)
        {
            return ToCeafLanguageId(
                serverConnection.CreateInstanceProvider<IObjectProvider>(),
                serverConnection.CurrentIdentity.ParentGuid, true, isoAbbreviation);
        }

        /// <summary>
        /// Maps the language to its CEAF id. Takes the lcid as the first parameter.
        /// </summary>
        public static Guid? ToCeafLanguageId(
            IServerConnection serverConnection, int lcid)
        {
            return ToCeafLanguageId(
                serverConnection.CreateInstanceProvider<IObjectProvider>(),
                serverConnection.CurrentIdentity.ParentGuid, true, lcid);
        }

        /// <summary>
        /// Maps the language to its CEAF id. Takes the iso abbreviation as the first parameter.
        /// </summary>
        public static Guid? ToCeafLanguageId(
            IObjectProvider objectProvider, Guid organizationId, bool disposeProvider,
            string isoAbbreviation)
        {
            if (objectProvider == null)
                throw new ArgumentNullException("objectProvider");
            // An empty organization is rejected with ArgumentNullException, not ArgumentException.
            if (Guid.Empty == organizationId)
                throw new ArgumentNullException("organizationId");
            if (string.IsNullOrEmpty(isoAbbreviation))
                throw new ArgumentNullException("isoAbbreviation");

            lock (_mapLock)
            {
                // Necessary evil in order for the .NET client to be happy.
                if (_isoMap == null)
                    _initMaps(objectProvider, organizationId, disposeProvider);
                else if (disposeProvider)
                    objectProvider.Dispose();

                // The map already compares case-insensitively, so "en-us" and "EN-US" both match
                // culture names such as "en-US".
                isoAbbreviation = isoAbbreviation.ToUpperInvariant();

                if (_isoMap.ContainsKey(isoAbbreviation))
                {
                    return _isoMap[isoAbbreviation];
                }
            }

            // Null means the language is not in the cached list. It does not mean the lookup
            // failed.
            return null;
        }

        /// <summary>
        /// Maps the language to its CEAF id. Takes the lcid as the first parameter.
        /// </summary>
        public static Guid? ToCeafLanguageId(
            IObjectProvider objectProvider, Guid organizationId, bool disposeProvider, 
            int lcid)
        {
            if (objectProvider == null)
                throw new ArgumentNullException("objectProvider");
            if (Guid.Empty == organizationId)
                throw new ArgumentNullException("organizationId");

            lock (_mapLock)
            {
                // Necessary evil in order for the .NET client to be happy.
                if (_lcidMap == null)
                    _initMaps(objectProvider, organizationId, disposeProvider);
                else if (disposeProvider)
                    objectProvider.Dispose();

                // LCIDs are matched exactly. A culture missing from the server list returns null.
                if (_lcidMap.ContainsKey(lcid))
                {
                    return _lcidMap[lcid];
                }
            }

            return null;
        }

        /// <summary>
        /// Builds both maps in a single pass so that every LCID and its ISO name point to the same
        /// Guid.
        /// </summary>
        private static void _initMaps(IObjectProvider provider, Guid organizationId, bool dispose)
        {
            if (provider == null)
                throw new ArgumentNullException("provider");

            ICeafObjectCollection collection = null;

            ICeafQuery query = CeafManagers.QueryManager.CreateQuery(SearchScope.Server, QueryOptions.PropertiesCeaf, "lang");
            collection = provider.GetObjectCollection(organizationId, organizationId, query);

            // The provider is disposed only after the collection has been fetched. From here on
            // the method works solely on the returned collection.
            if (dispose)
            {
                provider.Dispose();
                provider = null;
            }

            if (collection != null)
            {
                IEnumerator<ICeafLanguage> e = collection.GetEnumerator<ICeafLanguage>("lang");
                while (e.MoveNext())
                {
                    // The maps are created on the first language. When the collection has no
                    // languages they are created empty after the loop.
                    if (_isoMap == null && _lcidMap == null)
                    {
                        _isoMap = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
                        _lcidMap = new Dictionary<int, Guid>();
                    }

                    // A server returning the same LCID twice aborts the build rather than silently
                    // letting one Guid win.
                    if (_lcidMap.ContainsKey(e.Current.LCID))
                    {
                        throw new InvalidOperationException(
                            string.Format("Duplicate LCID detected {0} for object {1}.",
                            e.Current.LCID, e.Current.UniqueId));
                    }

                    // Convert LCID to ISO abbreviation.
                    string iso = null;
                    try
                    {
                        // The culture name, for example "en-US", becomes the ISO key. LCIDs
                        // unknown to .NET throw CultureNotFoundException, an ArgumentException,
                        // and are skipped.
                        iso = CultureInfo.GetCultureInfo(e.Current.LCID).Name;
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }

                    if (_isoMap.ContainsKey(iso))
                    {
                        throw new InvalidOperationException(
                            string.Format("Duplicate ISO language code detected {0} for object {1}.",
                            iso, e.Current.UniqueId));
                    }

                    _lcidMap.Add(e.Current.LCID, e.Current.UniqueId);
                    _isoMap.Add(iso, e.Current.UniqueId);
                }
            }

            if (_isoMap == null || _lcidMap == null)
            {
                _isoMap = new Dictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
                _lcidMap = new Dictionary<int, Guid>();
            }
        }
    }
}
