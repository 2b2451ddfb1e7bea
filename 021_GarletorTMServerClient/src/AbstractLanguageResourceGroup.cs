using System;
using System.Globalization;
using System.Collections.ObjectModel;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using Garletor.LanguagePlatform.Core.Resources;

namespace Garletor.TMServer.Client
{
    #region AbstractLanguageResourceGroup (internal class)
    /// <summary>
    ///	Internal base class providing access to the default language resources
    /// </summary>
	class AbstractLanguageResourceGroup
	{
		#region ILanguageResources Members
		/// <summary>
		/// Each group owns its own provider; the provider reads its accessor from
		/// TranslationProviderManager when it is constructed.
		/// </summary>
		DefaultLanguageResourceProvider _defaultResources = new DefaultLanguageResourceProvider();
		#endregion

		#region Constructor
		/// <summary> Create a blank language resource group </summary>
		protected AbstractLanguageResourceGroup( )
		{
		}
		#endregion

		#region Build default language resource info
		/// <summary> Returns the default language resources as a read only collection </summary>
		/// <example>
		/// Example of use:
		/// <code>
		///	LanguageResourceGroup resources;
		///
		/// foreach (LanguageResource lr in resources.DefaultResources)
		/// {
		/// // do stuff here
		/// }
		/// </code>
		///	</example>
		public ReadOnlyCollection<ILanguageResource> DefaultResources
		{
			// Goes through the provider's all-pass predicate, so every supported type and culture
			// pair is listed, excluding Undefined.
			get { return _defaultResources.DefaultResources; }
		}


		#region Default Language Resource Code
		/// <summary> See <see cref="IDefaultLanguageResourceProvider"/>.GetDefaultResources(LanguageResourceType) </summary>
		protected ReadOnlyCollection<ILanguageResource> LoadDefaultResources( LanguageResourceType resourceType )
		{
			// Returns null, not an empty collection, when no culture supports the type, so callers
			// must check for null.
			return _defaultResources.GetDefaultResources( resourceType );
		}

		/// <summary> See <see cref="IDefaultLanguageResourceProvider"/>.GetDefaultResources(CultureInfo) </summary>
		protected ReadOnlyCollection<ILanguageResource> LoadDefaultResources( CultureInfo culture )
		{
			// Only types with non-empty resource data for the culture are included; the result may
			// be empty but is never null.
			return _defaultResources.GetDefaultResources( culture );
		}


		/// <summary> See <see cref="IDefaultLanguageResourceProvider"/>.GetDefaultResources(Predicate&lt;ILanguageResource&gt;) </summary>
		protected ReadOnlyCollection<ILanguageResource> LoadDefaultResources(Predicate<ILanguageResource> match)
		{
			return _defaultResources.GetDefaultResources( match );
		}

		#endregion

		#endregion

		#region Comparison Methods

        /// <summary> Helper method used to determine if two cultures are equal </summary>
		protected static bool AreCulturesEqual(CultureInfo ci1, CultureInfo ci2)
		{
			// Two nulls count as equal; one null against a culture is unequal, so Equals is never
			// called on null.
			if (ci1 == null && ci2 == null) return true;
			if (ci1 == null || ci2 == null) return false;
			return ci1.Equals(ci2);
		}

		#endregion

		#region Language Resource Group Methods

		/// <summary> Returns a list of default language resources for the specified resource type </summary>
		public ReadOnlyCollection<ILanguageResource> GetDefaultResources( LanguageResourceType type )
		{
			return LoadDefaultResources(type);
		}

		/// <summary> Returns a list of default language resources for the cultures specified </summary>
		public ReadOnlyCollection<ILanguageResource> GetDefaultResources( CultureInfo culture )
		{
			return LoadDefaultResources(culture);
		}

        /// <summary> Returns a list of default language resources matching the defined predicate</summary>
		public ReadOnlyCollection<ILanguageResource> GetDefaultResources(Predicate<ILanguageResource> predicate)
		{
			return LoadDefaultResources(predicate);
		}
		#endregion
	}
	#endregion
}
