using System;
using System.Collections.Generic;
using System.Globalization;
using BelroTec.Globalization;
using Garletor.Enterprise.Api.Entities;

namespace Garletor.Enterprise.Client
{
	/// <summary>
	/// A server language with the identifiers it is looked up by.
	/// </summary>
	public class CeafLanguageId
	{
		public CeafLanguageId(Guid uniqueId, int lcid, string isoAbbreviation, ICeafLanguage language)
		{
			UniqueId = uniqueId;
			Lcid = lcid;
			IsoAbbreviation = isoAbbreviation;
			Language = language;
		}

		public Guid UniqueId { get; private set; }

		public int Lcid { get; private set; }

		/// <summary>
		/// Gets the upper-cased language and country code, e.g. "EN-US".
		/// </summary>
		public string IsoAbbreviation { get; private set; }

		public ICeafLanguage Language { get; private set; }
	}

	/// <summary>
	/// Server languages by ISO abbreviation and by LCID.
	/// </summary>
	internal class CeafLanguageIdCache
	{
		private readonly Dictionary<string, CeafLanguageId> _byIso = new Dictionary<string, CeafLanguageId>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<int, CeafLanguageId> _byLcid = new Dictionary<int, CeafLanguageId>();

		public void Add(CeafLanguageId languageId)
		{
			if (languageId == null)
			{
				throw new ArgumentNullException("languageId");
			}
			_byIso[languageId.IsoAbbreviation] = languageId;
			_byLcid[languageId.Lcid] = languageId;
		}

		/// <summary>
		/// The language of the ISO abbreviation (any case), or null.
		/// </summary>
		public CeafLanguageId Lookup(string isoAbbreviation)
		{
			CeafLanguageId result;
			return isoAbbreviation != null && _byIso.TryGetValue(isoAbbreviation, out result) ? result : null;
		}

		public CeafLanguageId Lookup(int lcid)
		{
			CeafLanguageId result;
			return _byLcid.TryGetValue(lcid, out result) ? result : null;
		}

		public CeafLanguageId Lookup(CultureInfo culture)
		{
			return culture == null ? null : Lookup(culture.Name);
		}

		public CeafLanguageId Lookup(Language language)
		{
			return language == null ? null : Lookup(language.IsoAbbreviation);
		}
	}
}
