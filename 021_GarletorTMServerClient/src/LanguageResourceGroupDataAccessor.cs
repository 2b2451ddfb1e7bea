using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using Garletor.LanguagePlatform.Core.Resources;
using Garletor.LanguagePlatform.TranslationMemoryApi;

namespace Garletor.TMServer.Client
{
    /// <summary>
    /// This class makes a translation memory engine language resource group data accessor out of a Entity Language Resource Group entity.
    /// </summary>
    internal class LanguageResourceGroupDataAccessor: IResourceDataAccessor
    {
        /// <summary>
        /// Never null after construction; every lookup below goes through this group.
        /// </summary>
        private ILanguageResourceGroup _languageResourceGroup;

        /// <summary>
        /// Creates a language resource group data accessor out of a Entity Language Resource Group entity.
        /// </summary>
        /// <param name="languageResourceGroup">The language resource group.</param>
        public LanguageResourceGroupDataAccessor(ILanguageResourceGroup languageResourceGroup)
        {
            if (languageResourceGroup == null)
            {
                throw new ArgumentNullException("languageResourceGroup");
            }
            _languageResourceGroup = languageResourceGroup;
        }              

        /// <summary>
        /// Gets the status of the resource.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <param name="t">The type of the ouput resource.</param>
        /// <param name="fallback">if the fallback process should be used?</param>
        /// <returns></returns>
        public Garletor.LanguagePlatform.Core.Resources.ResourceStatus GetResourceStatus(CultureInfo culture, Garletor.LanguagePlatform.Core.Resources.LanguageResourceType t, bool fallback)
        {
            // Status reports only whether the group returns a resource, so it is either
            // NotAvailable or Loaded and never any other value.
            ILanguageResource resource = _languageResourceGroup.GetLanguageResource(t, culture, fallback);
            if (resource == null)
            {
                return Garletor.LanguagePlatform.Core.Resources.ResourceStatus.NotAvailable;
            }
            return Garletor.LanguagePlatform.Core.Resources.ResourceStatus.Loaded;
        }

        /// <summary>
        /// Reads the resource data.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <param name="t">The type of the ouput resource.</param>
        /// <param name="fallback">if the fallback process should be used?</param>
        /// <returns></returns>
        public Stream ReadResourceData(CultureInfo culture, Garletor.LanguagePlatform.Core.Resources.LanguageResourceType t, bool fallback)
        {
            // A missing resource yields null instead of throwing, so callers must check the
            // returned stream.
            ILanguageResource resource = _languageResourceGroup.GetLanguageResource(t, culture, fallback);
            if (resource == null)
            {
                return null;
            }
            // Each call asks the resource for its data again; the caller owns the returned stream.
            return resource.ReadData();
        }

        /// <summary>
        /// Gets the language resource binary data. This is an alternative to reading the data as a stream.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <param name="t">The type of the ouput resource.</param>
        /// <param name="fallback">if the fallback process should be used?</param>
        /// <returns>The binary data</returns>
        public byte[] GetResourceData(CultureInfo culture, Garletor.LanguagePlatform.Core.Resources.LanguageResourceType t, bool fallback)
        {
            // Same lookup as ReadResourceData, with the same null result when nothing is found.
            ILanguageResource resource = _languageResourceGroup.GetLanguageResource(t, culture, fallback);
            if (resource == null)
            {
                return null;
            }
            return resource.Data;
        }

        /// <summary>
        /// This method gets a list of supported cultures.
        /// </summary>
        /// <param name="t">The type of the ouput resource.</param>
        /// <returns></returns>
        public List<CultureInfo> GetSupportedCultures(LanguageResourceType t)
        {
            List<CultureInfo> ret = new List<CultureInfo>();
            // The group is asked for resources of type t, but the type is checked again per
            // resource.
            foreach (ILanguageResource resource in _languageResourceGroup.GetResources(t))
            {
                // Resources without a culture are skipped, so an empty list means no
                // culture-specific resource of this type.
                if (resource.Type == t && resource.Culture != null)
                {
                    // Duplicates are kept if the group holds several resources of the same
                    // culture.
                    ret.Add(resource.Culture);
                }
            }
            return ret;
        }
    }
}
