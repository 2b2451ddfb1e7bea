using System;
using System.Globalization;
using System.Runtime.Serialization;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.TMServer.Entities.ObjectModel;
using Garletor.LanguagePlatform.Core;

namespace Garletor.TMServer.Client.ServerBased
{
    /// <summary>
    /// Data class to be passed to query handlers of Language Resource Group query handlers 
    /// </summary>
    [KnownType(typeof(Predicate<ILanguageResource>))]
    public class LanguageResourceQueryFilter
    {
        /// <summary>
        /// The handler name of the query handler to call
        /// </summary>
        private string _handlerName = string.Empty;

        /// <summary>
        /// The ID of the TM of the containing resource group
        /// </summary>
        private Guid _tmId;

        /// <summary>
        /// The ID of the organisation to which the containing TM belong to
        /// </summary>
        private Guid _organisationId;

        /// <summary>
        /// A General TM security context the contains extra information for the query handler call
        /// </summary>
        private TMSecurityContext _securityContext;
                    
        /// <summary>
        /// The name of the culture for which to retrieve language resources
        /// </summary>
        private string _cultureName;

        /// <summary>
        /// Lazily initializes to the culture described by the Culture Name
        /// </summary>
        private CultureInfo _lazyCulture;

        /// <summary>
        /// The language resource type to retrieve
        /// </summary>
        private LanguageResourceType _languageResourceType;

        /// <summary>
        /// Additional predicate for finer grained filtering.
        /// </summary>
        private Predicate<ILanguageResource> _predicate;

        /// <summary>
        /// A general fallback setting via a boolean: true will fallback to neutral culture if 
        /// a language resource for the specific culture can not be found.
        /// </summary>
        private bool _fallback;

        /// <summary>
        /// The handler name of the query handler to call.
        /// NOTE: The only thing a client should need to change for individual requests!
        /// </summary>
        public string HandlerName
        {
            // This property has no DataMember attribute, so the handler name is not part of the
            // serialized contract.
            get { return _handlerName; }

            set { _handlerName = value; }
        }

        #region Input Members

        /// <summary>
        /// The ID of the TM of the containing resource group
        /// </summary>
        [DataMember]
        public Guid TMId
        {
            get { return _tmId; }
            set { _tmId = value; }
        }

        /// <summary>
        /// The ID of the organisation to which the containing TM belong to.
        /// NOTE: Used to determine access rights.
        /// </summary>
        [DataMember]
        public Guid OrganisationId
        {
            get { return _organisationId; }
            set { _organisationId = value; }
        }

        /// <summary>
        /// A General TM security context the contains extra information for the query handler call
        /// </summary>
        public TMSecurityContext SecurityContext
        {
            get
            {
                // Lazy initialization
                if (_securityContext == null)
                {
                    // The context is built from OrganisationId and TMId as they stand on first
                    // read; setting either afterwards leaves the cached context unchanged.
                    _securityContext = new TMSecurityContext(OrganisationId, "garletor.tmserver.tm", TMId);
                }

                return _securityContext;
            }
        }

        /// <summary>
        /// The name of the culture for which to retrieve language resources
        /// </summary>
        [DataMember]
        public string CultureName
        {
            get { return _cultureName; }
            set 
            { 
                _cultureName = value;
                // The cached culture is dropped whenever the name changes, so Culture always
                // matches the current CultureName.
                _lazyCulture = null;
            }
        }
        
        /// <summary>
        /// Culture description wich is lazily initialized when used
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                if (_lazyCulture == null)
                {
                    // CultureInfo.GetCultureInfo throws on a null or unknown culture name, so
                    // Culture must not be read for filters whose CultureName is unset or invalid,
                    // such as the get-all and by-type queries.
                    _lazyCulture = CultureInfo.GetCultureInfo(_cultureName);
                }

                return _lazyCulture;
            }
        }

        /// <summary>
        /// The language resource type to retrieve
        /// </summary>
        [DataMember]
        public LanguageResourceType LanguageResourceType
        {
            get { return _languageResourceType; }
            set { _languageResourceType = value; }
        }

        /// <summary>
        /// Additional predicate for finer grained filtering.
        /// </summary>
        [DataMember]
        public Predicate<ILanguageResource> Predicate
        {
            // A delegate is not a normal data contract member, so sending a filter with a
            // predicate set may fail to serialize.
            get { return _predicate; }
            set { _predicate = value; }
        }

        /// <summary>
        /// A general fallback setting via a boolean: true will fallback to neutral culture if 
        /// a language resource for the specific culture can not be found.
        /// </summary>
        [DataMember]
        public bool Fallback
        {
            // Fallback is read only by the by-culture-and-type handler; the other queries leave it
            // false.
            get { return _fallback; }
            set { _fallback = value; }
        }
        #endregion
    }
}
