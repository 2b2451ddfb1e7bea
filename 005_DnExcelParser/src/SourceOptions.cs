/*
 * Holds the settings for one source file (sheet name, first data row, and the column letters for
 * ids, groups, source text, comments, length and size limits, font alias and properties) and
 * copies them to and from CPAIFileOptions, using keys equal to the property names.
 * SourceOptionsList does the same for an array of file options and pairs list entries with array
 * entries by index, so loading and storing need arrays of the same length and order.
 */
using System;
using System.Collections.Generic;
using Pass.AddIn.Core;
namespace DnExcelParser
{
    [Serializable]
    public class SourceOptions
    {
        #region properties
        public string SheetName
        {
            get;
            set;
        }

        public int StartAtRow
        {
            get;
            set;
        }

        public string IdCol
        {
            get;
            set;
        }

        public string GroupCol
        {
            get;
            set;
        }

        public string SrcCol
        {
            get;
            set;
        }

        public string CommentCol
        {
            get;
            set;
        }

        public string MaxLenCol
        {
            get;
            set;
        }

        public string MaxWidthCol
        {
            get;
            set;
        }

        public string MaxHeightCol
        {
            get;
            set;
        }

        public string FontAliasCol
        {
            get;
            set;
        }

        public string PropCol
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// SheetName marks that options were stored: when it is missing, the method returns without
        /// touching any property, so a new instance keeps null strings and a StartAtRow of 0.
        /// </summary>
        public void FromFileOptions(CPAIFileOptions fileOptions)
        {
            if (fileOptions.GetProperty("SheetName") is null)
            {
                return;     // nothing in the file options yet
            }
            SheetName = fileOptions.GetProperty("SheetName").ToString();
            // The stored value is unboxed directly, so it must hold a boxed int or an
            // InvalidCastException is thrown; the string properties go through ToString and throw
            // if their key is absent once SheetName is present.
            StartAtRow = (int)fileOptions.GetProperty("StartAtRow");
            IdCol = fileOptions.GetProperty("IdCol").ToString();
            GroupCol = fileOptions.GetProperty("GroupCol").ToString();
            SrcCol = fileOptions.GetProperty("SrcCol").ToString();
            CommentCol = fileOptions.GetProperty("CommentCol").ToString();
            MaxLenCol = fileOptions.GetProperty("MaxLenCol").ToString();
            MaxHeightCol = fileOptions.GetProperty("MaxHeightCol").ToString();
            MaxWidthCol = fileOptions.GetProperty("MaxWidthCol").ToString();
            FontAliasCol = fileOptions.GetProperty("FontAliasCol").ToString();
            PropCol = fileOptions.GetProperty("PropCol").ToString();
        }

        /// <summary>
        /// Every property is written under the same key FromFileOptions reads, so a store followed
        /// by a load gives back the same values.
        /// </summary>
        public void ToFileOptions(CPAIFileOptions fileOptions)
        {
            fileOptions.SetProperty("SheetName", SheetName);
            fileOptions.SetProperty("StartAtRow", StartAtRow);
            fileOptions.SetProperty("IdCol", IdCol);
            fileOptions.SetProperty("GroupCol", GroupCol);
            fileOptions.SetProperty("SrcCol", SrcCol);
            fileOptions.SetProperty("CommentCol", CommentCol);
            fileOptions.SetProperty("MaxLenCol", MaxLenCol);
            fileOptions.SetProperty("MaxHeightCol", MaxHeightCol);
            fileOptions.SetProperty("MaxWidthCol", MaxWidthCol);
            fileOptions.SetProperty("FontAliasCol", FontAliasCol);
            fileOptions.SetProperty("PropCol", PropCol);

        }
    }

    public class SourceOptionsList : List<SourceOptions>
    {
        /// <summary>
        /// Replaces the contents with one SourceOptions per array entry, in array order, so index i
        /// here matches fileOptionsArray[i].
        /// </summary>
        public void FromFileOptions(CPAIFileOptions[] fileOptionsArray)
        {
            Clear();
            foreach (CPAIFileOptions fo in fileOptionsArray)
            {
                SourceOptions so = new SourceOptions();
                so.FromFileOptions(fo);
                Add(so);
            }
        }

        /// <summary>
        /// Each list entry is written into the array entry with the same index, so the list must
        /// have been loaded from an array of the same length and order.
        /// </summary>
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
