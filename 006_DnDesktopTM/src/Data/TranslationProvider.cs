/*
 * TranslationProvider records one source by type, file path and project id, and
 * TranslationProviders keeps them in an ordered list. Reads by index and by type lock the list,
 * while AddTranslationProvider and GetCount do not take that lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DnDesktopTM.Interfaces;

namespace DnDesktopTM.Data
{
	public class TranslationProvider : ITranslationProvider
	{
		#region ITranslationProvider implementation

			public ProviderType Type  { get; set; }
			public String       FilePath  { get; set; }
			public int          ProjectId { get; set; }
		#endregion
	}
	
	public class TranslationProviders : ITranslationProviders
	{
		#region ITranslationProviders implementation

		/// <summary>
		/// A null provider throws; duplicates are kept.
		/// </summary>
		public void AddTranslationProvider(ITranslationProvider provider)
		{
			if (provider == null)
				throw new ArgumentNullException();

			m_TransProviders.Add(provider);
		}

		/// <summary>
		/// Returns null instead of throwing when the index is negative or at or past the count,
		/// e.g. index 2 with two entries.
		/// </summary>
		public ITranslationProvider GetTranslationProvider (int index)
		{
			lock (this.m_TransProviders) {
				ITranslationProvider provider = null;
					if (index >= 0 && index < this.m_TransProviders.Count)
						provider = this.m_TransProviders[index];
					return provider;
				}
		}

		public int GetCount()
		{
			return m_TransProviders.Count;
		}
		
		/// <summary>
		/// True when at least one entry has this type; an empty list gives false.
		/// </summary>
		public bool IsProviderTypeExist(ProviderType type)
		{
			lock (this.m_TransProviders) {
				bool retVal = false;

				foreach (ITranslationProvider provider in m_TransProviders)
				{
					if (provider.Type == type)
					{
						retVal = true;
						break;
					}
				}
				return retVal;
			}
		}

		#endregion
		
		#region construction

		public TranslationProviders()
		{
			m_TransProviders = new System.Collections.Generic.List<ITranslationProvider>();
		}

		#endregion

		#region Private members

		private System.Collections.Generic.List<ITranslationProvider> m_TransProviders;

		#endregion
	}
}
