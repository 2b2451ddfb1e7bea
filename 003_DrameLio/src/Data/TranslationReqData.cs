/*
 * Mutable request carrying the text and parameters for a fuzzy or concordance lookup. Languages
 * are held as integers, unlike the CultureInfo values on TMConnection, and the worker thread casts
 * job data back to this concrete type.
 */
using System;

using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemory;

using DrameLio.Contracts;

namespace DrameLio.Data
{
    public class TranslationReqData : ITranslationReqData
    {
        public int    MinimumMatch    { get; set; }

        public int    MaximumCount    { get; set; }

        public int    Cookie          { get; set; }

        public String SourceString    { get; set; }

        public int    SourceLanguage  { get; set; }

        public int    TargetLanguage  { get; set; }

    }
}
