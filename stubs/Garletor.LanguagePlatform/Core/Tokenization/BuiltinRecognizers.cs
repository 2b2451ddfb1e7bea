// Stand-in for the language platform's tokenizer settings (Garletor.LanguagePlatform.Core.Tokenization):
// the kinds of placeable a memory recognizes, kept in its setup.
using System;

namespace Garletor.LanguagePlatform.Core.Tokenization
{
    [Flags]
    public enum BuiltinRecognizers
    {
        RecognizeNone = 0,
        RecognizeDates = 1,
        RecognizeTimes = 2,
        RecognizeNumbers = 4,
        RecognizeAcronyms = 8,
        RecognizeVariables = 16,
        RecognizeMeasurements = 32
    }
}
