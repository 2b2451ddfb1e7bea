// Stand-in for the language platform's provider cascades (Garletor.LanguagePlatform.TranslationMemoryApi):
// an ordered list of translation providers, each with a penalty, for one language direction.
using System;
using System.Collections.Generic;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;

namespace Garletor.LanguagePlatform.TranslationMemoryApi
{
    /// <summary>How a cascade searches its providers (no mode is named by callers).</summary>
    public enum CascadeSearchMode
    {
    }

    /// <summary>Which providers of a cascade are updated (no mode is named by callers).</summary>
    public enum CascadeUpdateMode
    {
    }

    /// <summary>When an entry of a cascade is searched (no mode is named by callers).</summary>
    public enum CascadeSearchInclusionMode
    {
    }

    public class TranslationProviderCascadeEntry
    {
        public TranslationProviderCascadeEntry(ITranslationProvider translationProvider, int penalty, CascadeSearchInclusionMode searchInclusionMode)
        {
            TranslationProvider = translationProvider;
            Penalty = penalty;
            SearchInclusionMode = searchInclusionMode;
            Enabled = true;
        }

        public ITranslationProvider TranslationProvider { get; set; }

        public int Penalty { get; set; }

        public CascadeSearchInclusionMode SearchInclusionMode { get; set; }

        public bool Enabled { get; set; }
    }

    public interface IGenericTranslationProviderCascade<T> where T : TranslationProviderCascadeEntry
    {
        int Count { get; }

        T this[int index] { get; }

        CascadeSearchMode SearchMode { get; set; }

        CascadeUpdateMode UpdateMode { get; set; }

        event EventHandler CascadeChanged;

        void Clear();

        void MoveUp(int index);

        void MoveDown(int index);

        void RemoveAt(int index);

        void Remove(T entry);

        bool Contains(ITranslationProvider provider);

        bool Contains(T entry);

        int IndexOf(ITranslationProvider provider);

        int IndexOf(T entry);

        /// <summary>Replaces the entries with the given ones.</summary>
        void Update(T[] entries);

        /// <summary>The enabled entries whose provider is available.</summary>
        T[] GetEnabledAvailableEntries();
    }

    public interface ITranslationProviderCascade : IGenericTranslationProviderCascade<TranslationProviderCascadeEntry>
    {
    }

    public class GenericTranslationProviderCascade<T> where T : TranslationProviderCascadeEntry
    {
        private readonly List<T> _entries = new List<T>();

        public GenericTranslationProviderCascade(LanguagePair languageDirection)
        {
            LanguageDirection = languageDirection;
        }

        public LanguagePair LanguageDirection { get; private set; }

        public CascadeSearchMode SearchMode { get; set; }

        public CascadeUpdateMode UpdateMode { get; set; }

        public event EventHandler CascadeChanged;

        public int Count
        {
            get { return _entries.Count; }
        }

        public T this[int index]
        {
            get { return _entries[index]; }
        }

        public void Add(T entry)
        {
            _entries.Add(entry);
            OnChanged();
        }

        public void Clear()
        {
            _entries.Clear();
            OnChanged();
        }

        public void MoveUp(int index)
        {
            if (index > 0)
            {
                Swap(index, index - 1);
            }
        }

        public void MoveDown(int index)
        {
            if (index < _entries.Count - 1)
            {
                Swap(index, index + 1);
            }
        }

        public void RemoveAt(int index)
        {
            _entries.RemoveAt(index);
            OnChanged();
        }

        public void Remove(T entry)
        {
            if (_entries.Remove(entry))
            {
                OnChanged();
            }
        }

        public bool Contains(ITranslationProvider provider)
        {
            return IndexOf(provider) >= 0;
        }

        public bool Contains(T entry)
        {
            return _entries.Contains(entry);
        }

        public int IndexOf(ITranslationProvider provider)
        {
            return _entries.FindIndex(e => e.TranslationProvider == provider);
        }

        public int IndexOf(T entry)
        {
            return _entries.IndexOf(entry);
        }

        public void Update(T[] entries)
        {
            _entries.Clear();
            _entries.AddRange(entries);
            OnChanged();
        }

        public T[] GetEnabledAvailableEntries()
        {
            return _entries.FindAll(e => e.Enabled && e.TranslationProvider.StatusInfo.Available).ToArray();
        }

        private void Swap(int a, int b)
        {
            T entry = _entries[a];
            _entries[a] = _entries[b];
            _entries[b] = entry;
            OnChanged();
        }

        private void OnChanged()
        {
            EventHandler handler = CascadeChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
