/*
 * Supplies the glossary-translation component that the bridge's native glossary-translator object
 * holds, and maps the IPAINetGlossaryTranslator calls onto public virtual methods. Each explicit
 * interface member forwards its arguments unchanged to the virtual of the same name and returns
 * that result. A subclass therefore overrides only the virtuals, and interface callers reach the
 * override. Every default returns 0 and leaves its arguments as they were.
 */
using System;
using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Manages the Add-In glossary translation (tag glossarytranslation): the glossary provider
    /// that the host reaches through its native glossary-translator object.
    /// </summary>
    public abstract class GlossaryTranslation : AddInComponentWithInstance, IPAINetGlossaryTranslator
    {
        #region Public Methods
        /// <summary>
        /// Does nothing and returns 0; an override's result passes unchanged to interface callers.
        /// </summary>
        public virtual int Initialize()
        {
            return 0;
        }

        public virtual int Destroy()
        {
            return 0;
        }

        /// <summary>
        /// Reports the state of a glossary's index against the glossary's time stamp.
        /// </summary>
        public virtual int GetIndexState(DateTime timestamp, CPAIGlossary glossary, CPAIProject project)
        {
            // The default ignores timestamp, glossary and project, so every index reports 0
            // whatever its age.
            return 0;
        }

        public virtual int CreateGlossaryIndex(CPAIGlossary glossary, CPAIProject project)
        {
            return 0;
        }

        public virtual int CreateProjectIndex(string csvpath, CPAIProject project)
        {
            return 0;
        }

        public virtual int CloseGlossary(CPAIGlossary glossary, CPAIProject project)
        {
            return 0;
        }

        /// <summary>
        /// The default adds nothing to trans whatever str and minmatch hold. A lookup through the
        /// interface finds no matches unless a subclass overrides this.
        /// </summary>
        public virtual int TranslateFromGlossary(CPAIGlossary glossary, CPAIProject project, string str, int minmatch, CPAITranslations trans)
        {
            return 0;
        }

        /// <summary>
        /// Takes no glossary, only project, str and minmatch; the default adds nothing to trans.
        /// </summary>
        public virtual int TranslateFromProject(CPAIProject project, string str, int minmatch, CPAITranslations trans)
        {
            return 0;
        }

        public virtual int OnAddGlossary(CPAIGlossary glossary, CPAIProject project)
        {
            return 0;
        }

        public virtual int OnRemoveGlossary(CPAIGlossary glossary, CPAIProject project)
        {
            return 0;
        }

        public virtual int OnManageGlossaries()
        {
            return 0;
        }

        /// <summary>
        /// The default discards srcstr and trnstr and writes nothing to glossary.
        /// </summary>
        public virtual int StoreTranslation(CPAIGlossary glossary, CPAIProject project, string srcstr, string trnstr, ushort lang1, ushort lang2, int cat)
        {
            return 0;
        }
        #endregion

        /// <summary>
        /// Explicit members are visible only through an IPAINetGlossaryTranslator reference.
        /// Calling the virtual here dispatches to the most derived override.
        /// </summary>
        int IPAINetGlossaryTranslator.Initialize()
        {
            return Initialize();
        }

        int IPAINetGlossaryTranslator.Destroy()
        {
            return Destroy();
        }

        int IPAINetGlossaryTranslator.GetIndexState(DateTime timestamp, CPAIGlossary glossary, CPAIProject project)
        {
            return GetIndexState(timestamp, glossary, project);
        }

        int IPAINetGlossaryTranslator.CreateGlossaryIndex(CPAIGlossary glossary, CPAIProject project)
        {
            return CreateGlossaryIndex(glossary, project);
        }

        int IPAINetGlossaryTranslator.CreateProjectIndex(string csvpath, CPAIProject project)
        {
            return CreateProjectIndex(csvpath, project);
        }

        int IPAINetGlossaryTranslator.CloseGlossary(CPAIGlossary glossary, CPAIProject project)
        {
            return CloseGlossary(glossary, project);
        }

        int IPAINetGlossaryTranslator.TranslateFromGlossary(CPAIGlossary glossary, CPAIProject project, string str, int minmatch, CPAITranslations trans)
        {
            return TranslateFromGlossary(glossary, project, str, minmatch, trans);
        }

        int IPAINetGlossaryTranslator.TranslateFromProject(CPAIProject project, string str, int minmatch, CPAITranslations trans)
        {
            return TranslateFromProject(project, str, minmatch, trans);
        }

        int IPAINetGlossaryTranslator.OnAddGlossary(CPAIGlossary glossary, CPAIProject project)
        {
            return OnAddGlossary(glossary, project);
        }

        int IPAINetGlossaryTranslator.OnRemoveGlossary(CPAIGlossary glossary, CPAIProject project)
        {
            return OnRemoveGlossary(glossary, project);
        }

        int IPAINetGlossaryTranslator.OnManageGlossaries()
        {
            return OnManageGlossaries();
        }

        /// <summary>
        /// Passes all seven arguments in their declared order. Swapping lang1 and lang2 would hand
        /// the override the two values reversed, with no compile error since both are ushort.
        /// </summary>
        int IPAINetGlossaryTranslator.StoreTranslation(CPAIGlossary glossary, CPAIProject project, string srcstr, string trnstr, ushort lang1, ushort lang2, int cat)
        {
            return StoreTranslation(glossary, project, srcstr, trnstr, lang1, lang2, cat);
        }
    }
}
