/*
 * Mutable carrier for one source and target text pair, with integer language identifiers and a
 * user name. A TMStoreTranslationJob hands it to the worker, which writes it into the memories.
 */
using System;

using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;

using DrameLio.Contracts;

namespace DrameLio.Data
{
    public class TranslationStoreData : ITranslationStoreData
    {
        public String TargetString    { get; set; }


        public String SourceString    { get; set; }

        public int    SourceLanguage  { get; set; }

        public int    TargetLanguage  { get; set; }

        public String  UserName       { get; set; }
       


    }
}
