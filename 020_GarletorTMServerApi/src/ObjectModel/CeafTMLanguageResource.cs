/*
 * Data-contract form of a language resource: culture name, resource type and the content held as a
 * string. Factory methods build it from LanguageResourceEntity, ILanguageResource or
 * LanguageResource sources. The collection finds a resource by culture and type, optionally
 * retrying with the neutral parent culture, and LanguageResourceExists uses that lookup without
 * the fallback.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.XPath;
using System.Xml.Serialization;

using Garletor.Enterprise.Api.Entities;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Api.Services;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.TranslationMemoryApi;

namespace Garletor.TMServer.Api.ObjectModel
{
    [DataContract]
    public class CeafLanguageResource : IEquatable<CeafLanguageResource>
    {
        [DataMember(Name = "CultureName")]
        public string CultureName { get; set; }
        [DataMember(Name = "ResourceType")]
        public LanguageResourceType ResourceType { get; set; }
        [DataMember(Name = "ResourceContent")]
        public string ResourceContent { get; set; }

        /// <summary>
        /// Re-encodes the stored string as UTF-8, the reverse of GetResourceString.
        /// </summary>
        public byte[] GetResourceContentAsUTF8EncodedBytes()
        {
            return Encoding.UTF8.GetBytes(ResourceContent);
        }

        public static CeafLanguageResource CreateFromLanguageResourceUpdate(LanguageResourceEntity lru)
        {
            CeafLanguageResource resource =
                new CeafLanguageResource
                {
                    CultureName = lru.Culture.Name,
                    ResourceType = lru.Type,
                    ResourceContent = lru.GetDataAsUTF8String()
                };

            return resource;
        }

        /// <summary>
        /// Both overloads copy the culture name and type and decode the byte data as UTF-8; they
        /// differ only in the source type they accept.
        /// </summary>
        public static CeafLanguageResource CreateFromLanguageResource(ILanguageResource ilr)
        {
            return new CeafLanguageResource
                       {
                           CultureName = ilr.Culture.Name,
                           ResourceType = ilr.Type,
                           ResourceContent = GetResourceString(ilr.Data)
                       };

        }

        public static CeafLanguageResource CreateFromLanguageResource(LanguageResource ilr)
        {
            return new CeafLanguageResource
            {
                CultureName = ilr.Culture.Name,
                ResourceType = ilr.Type,
                ResourceContent = GetResourceString(ilr.Data)
            };

        }
        private static string GetResourceString(byte[] data)
        {
            return Encoding.UTF8.GetString(data);
        }

        #region IEquatable<CeafLanguageResource> Members

        /// <summary>
        /// Content is ignored, so two resources for the same culture and type compare equal even
        /// with different data; other must not be null, since its members are read directly.
        /// </summary>
        public bool Equals(CeafLanguageResource other)
        {
            bool result;
            result = this.CultureName == other.CultureName && this.ResourceType == other.ResourceType;
            
            return result;
        }

        #endregion
    }

    [CollectionDataContract]
    public class CeafLanguageResourceCollection : Collection<CeafLanguageResource>
    {
        /// <summary>
        /// Example: asking for en-US with fallBackToNeutral true and no en-US entry retries with
        /// en, the neutral parent of en-US; only one level up is tried.
        /// </summary>
        public CeafLanguageResource GetLanguageResource(CultureInfo culture, LanguageResourceType resourceType, bool fallBackToNeutral)
        {
            CeafLanguageResource language = GetLanguageResource(culture, resourceType);
            // if we don't find a resource for a specific culture, try its parent - e.g. if we didn't find en-US try en
            if (language == null)
            {
                // A neutral culture such as en gets no fallback, since its parent is the invariant
                // culture, which is not neutral.
                if (fallBackToNeutral && culture.Parent.IsNeutralCulture)
                {
                    language = GetLanguageResource(culture.Parent, resourceType);
                }

            }
            return language;
        }
        /// <summary>
        /// Matches on exact culture name string and type; returns null when nothing matches,
        /// otherwise the first match in collection order.
        /// </summary>
        private CeafLanguageResource GetLanguageResource(CultureInfo culture, LanguageResourceType resourceType)
        {
            var result = this.Where(r => r.CultureName == culture.Name && r.ResourceType == resourceType);
            if (result.Count() <= 0)
            {
                return null;
            }
            // Expect unique results inasmuch as we add only iff the culture and resource type does not
            // exist already.
            return result.First();
        }

        /// <summary>
        /// Passes false so that a resource stored only for the neutral parent does not count as
        /// existing for a specific culture.
        /// </summary>
        public bool LanguageResourceExists(CultureInfo culture, LanguageResourceType resourceType)
        {
            CeafLanguageResource language = GetLanguageResource(culture, resourceType, false);
            return language != null;
        }
    }
}
