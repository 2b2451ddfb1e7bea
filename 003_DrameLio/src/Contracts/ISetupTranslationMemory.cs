/*
 * Settings of one translation memory: name, file- or server-based type, URI, enable and update
 * switches, a penalty, field definitions and users. Per-mode flags for pre-translation, fuzzy
 * translation and concordance are written through the Set…Flag methods and read back through the
 * IsFor… methods. SearchOption has only a getter.
 */
using System;

using DrameLio.Data;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface for configuration of a translation memory
    /// </summary>
    public interface ISetupTranslationMemory : IBaseSetup, ICloneable
    {
        string Name
        {
            get;
            set;
        }

        PETMType Type
        {
            get;
            set;
        }

        string Uri
        {
            get;
            set;
        }

        bool Enable
        {
            get;
            set;
        }

        int SearchOption
        {
            get;
        }

        int Penalty
        {
            get;
            set;
        }

        bool Update
        {
            get;
            set;
        }

        PFieldDefinitions Fields
        {
            get;
        }

        FileTMUsers Users
        {
            get;
        }

        bool IsForPreTranslation();
        bool IsForFuzzyTranslation();
        bool IsForConcordance();
        bool IsForUpdate();

        void SetPreTranslationFlag(bool flag);
        void SetFuzzyTranslationFlag(bool flag);
        void SetConcordanceFlag(bool flag);
    }
}
