using System;
using System.Collections.Generic;
using TMFramework.Contracts;

namespace TMFramework.Data
{
    /// <summary>
    /// Translation data to store in database
    /// </summary>
    public class StoreTranslationData :IStoreTranslationData
    {
        /// <summary>
        /// Index in the source file
        /// </summary>
        private int index;
        public int Index
        {
            get { return index; }
	        set { index = value; }
        }

        /// <summary>
        /// Translation
        /// </summary>
        private string targetString;
        public string TargetString
        {
            get { return targetString; }
            set { targetString = value; }
        }

        /// <summary>
        /// Duplicate strings in source file
        /// </summary>
        private List<int> duplicateIndex;
        public List<int> DuplicateIndexes
        {
	        get { return duplicateIndex; }
	        set { duplicateIndex = value; }
        }
    }
}
