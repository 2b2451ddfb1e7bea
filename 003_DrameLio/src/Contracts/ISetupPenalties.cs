/*
 * Groups the integer penalty values applied to translation memory matches, one per cause: missing
 * or different formatting, multiple translations, auto-localization and text replacement,
 * persisted through IBaseSetup.
 */
using System;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Setup interface for translation memory penalty values
    /// </summary>
    public interface ISetupPenalties : IBaseSetup, ICloneable
    {
        int MissingFormatting
        {
            get;
            set;
        }

        int DifferentFormatting
        {
            get;
            set;
        }

        int MultipleTranslation
        {
            get;
            set;
        }

        int AutoLocalization
        {
            get;
            set;
        }

        int TextReplacement
        {
            get;
            set;
        }
    }
}
