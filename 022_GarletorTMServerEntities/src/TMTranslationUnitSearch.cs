/*
 * Builds a serializable search request that pairs a base iterator with an optional translation
 * memory id and a translation unit token exposed through TranslationUnitId.
 */
namespace Garletor.TMServer.Entities
{
    using System;

    using System.Runtime.Serialization;

    using Garletor.LanguagePlatform.TranslationMemory;

    using Garletor.LanguagePlatform.Core;

    [DataContract]
    public class TMTranslationUnitSearch : TMIterator<Garletor.LanguagePlatform.TranslationMemory.RegularIterator> 
    {
        /// <summary>
        /// Chains to the full constructor with all nulls, so no memory guid is set and
        /// TranslationUnitId starts null.
        /// </summary>
        public TMTranslationUnitSearch()
            : this((PersistentObjectToken)null, (PersistentObjectToken)null, (RegularIterator)null)
        {
        }

        public TMTranslationUnitSearch(PersistentObjectToken tmId, PersistentObjectToken tuId)
            : this(tmId, tuId, null)
        {
            _tuId = tuId;
        }

        public TMTranslationUnitSearch(PersistentObjectToken tmId, PersistentObjectToken tuId, RegularIterator iterator)
            : base(iterator)
        {
            _tuId = tuId;
            // Only a non-null tmId sets TranslationMemoryGuid; otherwise it keeps whatever the
            // base constructor left.
            if (tmId != null)
            {
                this.TranslationMemoryGuid = tmId.Guid;
            }
        }

        private PersistentObjectToken _tuId;
        /// <summary>
        /// The attribute is on the property, so the backing field is serialized only through it.
        /// </summary>
        [DataMember()]
        public PersistentObjectToken TranslationUnitId
        {
            get { return _tuId; }
            set { _tuId = value; }
        }
    }
}
