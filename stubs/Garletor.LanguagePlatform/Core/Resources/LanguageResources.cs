// Stand-in for the language platform's language resources (Garletor.LanguagePlatform.Core.Resources):
// the kinds of resource, a stored resource, and the accessors that read resource data by culture.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Garletor.LanguagePlatform.Core.Resources
{
    public enum LanguageResourceType
    {
        Undefined,
        Variables,
        Abbreviations,
        OrdinalFollowers,
        SegmentationRules
    }

    public enum ResourceStatus
    {
        NotAvailable,
        Loaded
    }

    /// <summary>A language resource as a store holds it.</summary>
    public class LanguageResource : PersistentObject
    {
        public LanguageResourceType Type { get; set; }

        public CultureInfo Culture { get; set; }

        public byte[] Data { get; set; }
    }

    public interface IResourceDataAccessor
    {
        ResourceStatus GetResourceStatus(CultureInfo culture, LanguageResourceType t, bool fallback);

        Stream ReadResourceData(CultureInfo culture, LanguageResourceType t, bool fallback);

        byte[] GetResourceData(CultureInfo culture, LanguageResourceType t, bool fallback);

        List<CultureInfo> GetSupportedCultures(LanguageResourceType t);
    }

    /// <summary>
    /// The default resources: files named "culture.Type" (e.g. "de-DE.Abbreviations", or
    /// "de.Abbreviations" for a whole language) in the LanguageResources folder beside this
    /// assembly. With fallback, a culture without a file of its own takes its language's file.
    /// </summary>
    public class ResourceFileResourceAccessor : IResourceDataAccessor
    {
        private readonly string _folder;

        public ResourceFileResourceAccessor()
            : this(Path.Combine(Path.GetDirectoryName(typeof(ResourceFileResourceAccessor).Assembly.Location), "LanguageResources"))
        {
        }

        public ResourceFileResourceAccessor(string folder)
        {
            _folder = folder;
        }

        /// <summary>The file name of the resource, or null when there is none.</summary>
        public string GetResourceName(CultureInfo culture, LanguageResourceType t, bool fallback)
        {
            string path = FindFile(culture, t, fallback);
            return path == null ? null : Path.GetFileName(path);
        }

        public ResourceStatus GetResourceStatus(CultureInfo culture, LanguageResourceType t, bool fallback)
        {
            return FindFile(culture, t, fallback) == null ? ResourceStatus.NotAvailable : ResourceStatus.Loaded;
        }

        public Stream ReadResourceData(CultureInfo culture, LanguageResourceType t, bool fallback)
        {
            string path = FindFile(culture, t, fallback);
            return path == null ? null : File.OpenRead(path);
        }

        public byte[] GetResourceData(CultureInfo culture, LanguageResourceType t, bool fallback)
        {
            string path = FindFile(culture, t, fallback);
            return path == null ? null : File.ReadAllBytes(path);
        }

        public List<CultureInfo> GetSupportedCultures(LanguageResourceType t)
        {
            List<CultureInfo> cultures = new List<CultureInfo>();
            if (Directory.Exists(_folder))
            {
                foreach (string path in Directory.GetFiles(_folder, "*." + t))
                {
                    CultureInfo culture = CultureInfoExtensions.GetCultureInfo(Path.GetFileNameWithoutExtension(path), true);
                    if (culture != null)
                    {
                        cultures.Add(culture);
                    }
                }
            }
            return cultures;
        }

        private string FindFile(CultureInfo culture, LanguageResourceType t, bool fallback)
        {
            if (culture == null)
            {
                return null;
            }
            string path = Path.Combine(_folder, culture.Name + "." + t);
            if (File.Exists(path))
            {
                return path;
            }
            if (fallback && !culture.IsNeutralCulture && culture != CultureInfo.InvariantCulture)
            {
                path = Path.Combine(_folder, culture.GetRegionNeutralCulture().Name + "." + t);
                if (File.Exists(path))
                {
                    return path;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Asks its accessors in turn, the last inserted first; created with true it ends with the
    /// default resource files.
    /// </summary>
    public class CompositeResourceDataAccessor : IResourceDataAccessor
    {
        private readonly List<IResourceDataAccessor> _accessors = new List<IResourceDataAccessor>();

        public CompositeResourceDataAccessor(bool addDefaultAccessor)
        {
            if (addDefaultAccessor)
            {
                _accessors.Add(new ResourceFileResourceAccessor());
            }
        }

        public void Insert(IResourceDataAccessor accessor)
        {
            _accessors.Insert(0, accessor);
        }

        private IResourceDataAccessor Find(CultureInfo culture, LanguageResourceType t, bool fallback)
        {
            return _accessors.Find(a => a.GetResourceStatus(culture, t, fallback) != ResourceStatus.NotAvailable);
        }

        public ResourceStatus GetResourceStatus(CultureInfo culture, LanguageResourceType t, bool fallback)
        {
            return Find(culture, t, fallback) == null ? ResourceStatus.NotAvailable : ResourceStatus.Loaded;
        }

        public Stream ReadResourceData(CultureInfo culture, LanguageResourceType t, bool fallback)
        {
            IResourceDataAccessor accessor = Find(culture, t, fallback);
            return accessor == null ? null : accessor.ReadResourceData(culture, t, fallback);
        }

        public byte[] GetResourceData(CultureInfo culture, LanguageResourceType t, bool fallback)
        {
            IResourceDataAccessor accessor = Find(culture, t, fallback);
            return accessor == null ? null : accessor.GetResourceData(culture, t, fallback);
        }

        public List<CultureInfo> GetSupportedCultures(LanguageResourceType t)
        {
            List<CultureInfo> cultures = new List<CultureInfo>();
            foreach (IResourceDataAccessor accessor in _accessors)
            {
                foreach (CultureInfo culture in accessor.GetSupportedCultures(t))
                {
                    if (!cultures.Contains(culture))
                    {
                        cultures.Add(culture);
                    }
                }
            }
            return cultures;
        }
    }
}
