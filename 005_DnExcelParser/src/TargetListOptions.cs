/*
 * Stores the target-side counterpart of the source options: each TargetOptions carries only the
 * translation column letter, kept under the key TransCol, and TargetOptionsList loads and stores
 * one entry per CPAIFileOptions, matched by array index.
 */
using System;
using System.Collections.Generic;
using Pass.AddIn.Core;
namespace DnExcelParser
{
    [Serializable]
    public class TargetOptions
    {
        #region properties
        public string TransCol
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// A missing TransCol leaves the property unchanged, which is null for a new instance.
        /// </summary>
        public void FromFileOptions(CPAIFileOptions fileOptions)
        {
            if (fileOptions.GetProperty("TransCol") is null)
            {
                return;     // nothing in the file options yet
            }
            TransCol = fileOptions.GetProperty("TransCol").ToString();
        }

        public void ToFileOptions(CPAIFileOptions fileOptions)
        {
            fileOptions.SetProperty("TransCol", TransCol);
        }
    }

    public class TargetOptionsList : List<TargetOptions>
    {
        public void FromFileOptions(CPAIFileOptions[] fileOptionsArray)
        {
            // Clearing first keeps index i aligned with fileOptionsArray[i].
            Clear();
            foreach (CPAIFileOptions fo in fileOptionsArray)
            {
                TargetOptions to = new TargetOptions();
                to.FromFileOptions(fo);
                Add(to);
            }
        }

        public void ToFileOptions(CPAIFileOptions[] fileOptionsArray)
        {
            // check if number of items is the same
            // if not, an error has occurred
            if (Count != fileOptionsArray.Length)
            {
                throw new Exception("Different array sizes when storing options.");
            }

            foreach (CPAIFileOptions fo in fileOptionsArray)
            {
                for (int i = 0; i < fileOptionsArray.Length; i++)
                {
                    this[i].ToFileOptions(fileOptionsArray[i]);
                }
            }
        }
    }
}
