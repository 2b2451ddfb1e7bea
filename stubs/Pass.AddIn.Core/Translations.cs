// Stand-in for the host library's translation requests (Pass.AddIn.Core): the translations object
// of one request (its kind, languages, cookie and the results handed back at once) and the
// application tools through which asynchronous results go back under the request's cookie.
namespace Pass.AddIn.Core
{
    public partial class CPAITranslations
    {
        private ITranslationsHost Host
        {
            get { return HostObject<ITranslationsHost>(); }
        }

        /// <summary>The kind of the request.</summary>
        public new TranslationType GetType()
        {
            return Host.Type;
        }

        public void GetLanguages(ref int srclang, ref int trglang)
        {
            srclang = Host.SourceLanguage;
            trglang = Host.TargetLanguage;
        }

        /// <summary>The cookie under which asynchronous results of the request go back.</summary>
        public void GetAsyncCookie(ref int cookie)
        {
            cookie = Host.Cookie;
        }

        /// <summary>The translation a term check checks.</summary>
        public void GetTargetString(ref string trnstr)
        {
            trnstr = Host.TargetString;
        }

        /// <summary>Hands a translation back; a result other than 0 asks for no more.</summary>
        public uint AddTranslation(string srcstr, string trnstr, int match, string origin)
        {
            return Host.AddTranslation(srcstr, trnstr, match, origin);
        }

        /// <summary>Hands back a term found at from (len characters) in the request's text.</summary>
        public uint AddTerminology(string srcstr, int from, int len, string trnstr, string origin)
        {
            return Host.AddTerminology(srcstr, from, len, trnstr, origin);
        }
    }

    public partial class CPAIApplicationTools
    {
        private ITranslationResultsHost Results
        {
            get { return HostObject<ITranslationResultsHost>(); }
        }

        public void SendTranslation(CPAIAddIn addin, int cookie, string trnstr, string srcstr, int match, string origin)
        {
            Results.SendTranslation(addin.GetPtr(), cookie, trnstr, srcstr, match, origin);
        }

        public void SendConcordance(CPAIAddIn addin, int cookie, string srcstr, int from, int len, string trnstr, int match, string origin)
        {
            Results.SendConcordance(addin.GetPtr(), cookie, srcstr, from, len, trnstr, match, origin);
        }

        public void SendTerminology(CPAIAddIn addin, int cookie, string srcstr, int from, int len, string trnstr, string origin)
        {
            Results.SendTerminology(addin.GetPtr(), cookie, srcstr, from, len, trnstr, origin);
        }
    }
}
