/*
 * Declares the request data that goes from the host entry points to the TMs. GlossaryTranslator
 * fills these objects from the host's translations object and project; the TMs read them, and a
 * check returns its errors through ErrMsgList.
 */
using System;
using System.Collections.Generic;

namespace DnDesktopTM.Interfaces
{
    /// <summary>
    /// A fuzzy-match or concordance request.
    /// </summary>
    public interface ITranslationReqData
    {
        int ProjectId { get; set; }
        String SrcStr { get; set; }
        int SrcLang { get; set; }
        int TrgLang { get; set; }
        int MinMatch { get; set; }
        /// <summary>
        /// MaxCount caps the candidates taken from the memory. GlossaryTranslator sets it from
        /// TMConstants, depending on whether one glossary or the whole project is searched.
        /// </summary>
        int MaxCount { get; set; }
        /// <summary>
        /// Each asynchronous result is sent back with this cookie.
        /// </summary>
        int Cookie { get; set; }
    }

    public interface ITerminologyReqData
    {
        int ProjectId { get; set; }
        String SrcStr { get; set; }
        int SrcLang { get; set; }
        int TrgLang { get; set; }
        /// <summary>
        /// This cookie is a long, unlike the int in ITranslationReqData; GlossaryTM casts it back
        /// to int when it sends terms.
        /// </summary>
        long Cookie { get; set; }
    }

    /// <summary>
    /// A source and its translation to check against the terms; the errors found go into
    /// ErrMsgList.
    /// </summary>
    public interface ITerminologyCheckData
    {
        int ProjectId { get; set; }
        String SrcStr { get; set; }
        int SrcLang { get; set; }
        int TrgLang { get; set; }
        String TrgStr { get; set; }
        /// <summary>
        /// GlossaryTM.CheckToken does nothing when TermCheck is false.
        /// </summary>
        bool TermCheck { get; set; }
        bool BlockCheck { get; set; }
        bool CheckTarget { get; set; }
        /// <summary>
        /// The list must exist before CheckToken runs, because errors are added to it.
        /// </summary>
        List<string> ErrMsgList { get; set; }
    }

    public interface ITranslationStoreData
    {
        int ProjectId { get; set; }
        String SrcStr { get; set; }
        int SrcLang { get; set; }
        int TrgLang { get; set; }
        /// <summary>
        /// GloPath selects the one glossary to store into; it must equal the TM list's key, which
        /// is the connection's FilePath.
        /// </summary>
        String GloPath { get; set; }
        String TrgStr { get; set; }
    }

    public interface ITranslationOptions
    {
        bool CommonGlossaries { get; set; }
        bool ProjectGlossaries { get; set; }
        bool CurrentProject { get; set; }
        bool OtherProjects { get; set; }
    }
}
