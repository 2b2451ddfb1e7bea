/*
 * Wraps a remote translation service behind a proxy: each public call builds a request object from
 * the shared connection parameters, sends it and parses the plain-text reply. The server's lists
 * (language directions, projects, sequences, format names) come back '+'-separated; each is
 * fetched once per instance under a lock on the instance and then cached in a field. Static tables
 * convert between the server's language names or single-letter codes and .NET culture names, so
 * server directions can be matched against caller cultures. Translation turns a Segment's text and
 * tags into a string with numbered tags, sends it, and parses the reply back into a Segment of the
 * target culture using the tag numbers assigned on the way out.
 */
using System;
using System.Text;
using System.Web;
using System.Globalization;
using System.Collections.Generic;
using Garletor.LanguagePlatform.Core;

namespace Garletor.LanguagePlatform.ETSConnector
{
    public class ETSServiceProxy
    {
        /// <summary>
        /// Set once by the constructor, never null afterwards, and handed to every request object
        /// this class creates.
        /// </summary>
        private ETSConnectionParameters _ConnectionSettings;
        /// <summary>
        /// Format abbreviation mapped to its description; built by GetFormats and cached, even when
        /// left empty.
        /// </summary>
        private Dictionary<string, string> _Formats;
        /// <summary>
        /// Stays null until GetSupportedLanguageDirections has received a reply; the translation
        /// builders and GetETSLanguageDirection read it after calling that method.
        /// </summary>
        private List<LanguagePair> _Languages;
        /// <summary>
        /// Raw '+'-separated reply, cached unparsed; filtering by language direction is redone on
        /// every call to GetETSProjects.
        /// </summary>
        private string _ProjectsResults;
        /// <summary>
        /// Raw reply cached the same way for GetETSSequences, with its own request and its own
        /// cache.
        /// </summary>
        private string _SequencesResults;
        private string _Version;

        /// <summary>
        /// Built with a case-insensitive comparer, so "english" finds the same entry as "English".
        /// </summary>
        private static readonly Dictionary<string, string> _ETSLanguageToCultureNameMap;
        /// <summary>
        /// Built by inverting the first map, so a culture name such as "EN" finds "English"; Add
        /// throws on a duplicate key, so every culture name in the first map must be distinct.
        /// </summary>
        private static readonly Dictionary<string, string> _CultureNameToETSLanguageMap;

        /// <summary>
        /// Uses the default case-sensitive comparer, so "E" does not match the entry for "e".
        /// </summary>
        private static readonly Dictionary<string, string> _SingleLetterLanguageCodeMap;

        static ETSServiceProxy()
        {
            //map ETS language strings to .NET culture names
            _ETSLanguageToCultureNameMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Keys are the names the server uses on each side of its direction list, e.g.
            // "English/French".
            _ETSLanguageToCultureNameMap.Add("Dutch", "nl");
            _ETSLanguageToCultureNameMap.Add("English", "en");
            _ETSLanguageToCultureNameMap.Add("French", "fr");
            _ETSLanguageToCultureNameMap.Add("German", "de");
            _ETSLanguageToCultureNameMap.Add("Italian", "it");
            _ETSLanguageToCultureNameMap.Add("Norwegian", "no");
            _ETSLanguageToCultureNameMap.Add("Portuguese", "pt");
            _ETSLanguageToCultureNameMap.Add("Russian", "ru");
            // zh-CHS and zh-CHT are the .NET neutral culture names for Simplified and Traditional
            // Chinese.
            _ETSLanguageToCultureNameMap.Add("SimplifiedChinese", "zh-CHS");
            _ETSLanguageToCultureNameMap.Add("Spanish", "es");
            _ETSLanguageToCultureNameMap.Add("Swedish", "sv");
            _ETSLanguageToCultureNameMap.Add("TraditionalChinese", "zh-CHT");
            _ETSLanguageToCultureNameMap.Add("Japanese", "ja");
			
            _CultureNameToETSLanguageMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Each pair is added reversed, giving the culture-name-to-server-name lookup used by
            // GetETSLanguageFromCulture.
            foreach (KeyValuePair<string, string> kvp in _ETSLanguageToCultureNameMap)
            {
                _CultureNameToETSLanguageMap.Add(kvp.Value, kvp.Key);
            }

            //map ETS single-letter language codes to .NET culture codes
            _SingleLetterLanguageCodeMap = new Dictionary<string, string>();
            // Decodes the two-letter direction prefix on project and sequence names; e.g. "g" is
            // de and "e" is en, so the prefix "ge" means de to en.
            _SingleLetterLanguageCodeMap.Add("g", "de");
            _SingleLetterLanguageCodeMap.Add("e", "en");
            _SingleLetterLanguageCodeMap.Add("f", "fr");
            _SingleLetterLanguageCodeMap.Add("r", "ru");
            _SingleLetterLanguageCodeMap.Add("c", "zh-CHS");
            _SingleLetterLanguageCodeMap.Add("s", "es");
            _SingleLetterLanguageCodeMap.Add("i", "it");
            _SingleLetterLanguageCodeMap.Add("j", "ja");
            _SingleLetterLanguageCodeMap.Add("d", "nl");
            _SingleLetterLanguageCodeMap.Add("n", "no");
            _SingleLetterLanguageCodeMap.Add("p", "pt");
            _SingleLetterLanguageCodeMap.Add("w", "sv");
            _SingleLetterLanguageCodeMap.Add("t", "zh-CHT");
        }

        /// <summary>
        /// Get the culture corresponding to an ETS language string, e.g. 'English'.
        /// </summary>
        /// <param name="etsLanguageString">ETS-style language string (e.g. 'English')</param>
        /// <param name="optionalIsoLanguageString">Not used</param>
        /// <returns>the culture corresponding to the ets language string, or null if it is unsupported</returns>
        internal static CultureInfo GetCultureFromETSLanguage(string etsLanguageString, string optionalIsoLanguageString)
        {
            string cultureName;
            // Names missing from the map give null rather than an exception, which lets the
            // direction-list parser skip languages it cannot map.
            if (!_ETSLanguageToCultureNameMap.TryGetValue(etsLanguageString, out cultureName))
            {
                return null;
            }

            return CultureInfoExtensions.GetCultureInfo(cultureName, true);
        }

        /// <summary>
        /// Convert ETS single-letter codes (e.g. 'ef') to a lanaguage direction (e.g. en/fr)
        /// </summary>
        /// <param name="code">ETS single-letter codes (e.g. 'ef')</param>
        /// <returns>en/fr</returns>
        internal static LanguagePair GetLanguageDirectionFromETSSingleLetterCodes(string code)
        {
            // The code must be exactly two characters, source letter first and target letter
            // second; null, empty or any other length gives null.
            if (string.IsNullOrEmpty(code) || code.Length != 2)
            {
                return null;
            }

            string sourceLs, targetLs;
            // Trace for "ef": 'e' maps to en and 'f' to fr, giving en/fr; for "ex" the second
            // lookup fails and the method falls through to null.
            if (_SingleLetterLanguageCodeMap.TryGetValue(code.Substring(0, 1), out sourceLs) &&
                _SingleLetterLanguageCodeMap.TryGetValue(code.Substring(1, 1), out targetLs))
            {
                CultureInfo sourceCulture = CultureInfoExtensions.GetCultureInfo(sourceLs, true);
                CultureInfo targetCulture = CultureInfoExtensions.GetCultureInfo(targetLs, true);
                // Both cultures must resolve, otherwise no pair is built and null is returned.
                if (sourceCulture != null && targetCulture != null)
                {
                    return new LanguagePair(sourceCulture, targetCulture);
                }
            }

            return null;
        }

        /// <summary>
        /// Get the culture corresponding to an ETS language string, e.g. 'English'.
        /// </summary>
        /// <param name="etsLanguageString"></param>
        /// <returns></returns>
        internal static CultureInfo GetCultureFromETSLanguage(string etsLanguageString)
        {
            return GetCultureFromETSLanguage(etsLanguageString, null);
        }

        /// <summary>
        /// Format a supported .NET culture as an ETS language string, e.g. 'English'.
        /// </summary>
        /// <param name="culture"></param>
        /// <returns>ETS language name, or null if language is unsupported</returns>
        internal static string GetETSLanguageFromCulture(CultureInfo culture)
        {
            // The culture is first passed through GetRegionNeutralCulture and its Name is then
            // looked up in the reverse map; a name with no entry gives null.
            culture = culture.GetRegionNeutralCulture();
            string etsLanguageString = null;

            if (!_CultureNameToETSLanguageMap.TryGetValue(culture.Name, out etsLanguageString))
            {
                return null;
            }

            return etsLanguageString;
        }

        public ETSServiceProxy(ETSConnectionParameters connectionSettings)
        {
            // The proxy cannot send anything without connection parameters, so a null argument is
            // rejected here.
            if (connectionSettings == null)
            {
                throw new ArgumentNullException("connectionSettings");
            }
            _ConnectionSettings = connectionSettings;
        }

        public ETSConnectionParameters ConnectionSettings
        {
            get { return _ConnectionSettings; }
        }

        public bool IsAlive()
        {
            ETSRequestIsAlive request = new ETSRequestIsAlive(this._ConnectionSettings);
            string result = request.Send();
            return (result == "I'm alive.");
        }

        /// <summary>
        /// Get the version number/description of the ETS connection (does not include ETS version).
        /// </summary>
        /// <returns></returns>
        public string GetVersion()
        {
            // The lock makes concurrent first callers send a single request; later calls return
            // the cached string. Should Send return null, the next call asks again.
            lock (this)
            {
                if (_Version == null)
                {
                    ETSRequestGetVersion request = new ETSRequestGetVersion(this._ConnectionSettings);
                    _Version = request.Send();
                }
            }

            return _Version;
        }

        /// <summary>
        /// Get a list of the languages supported by the ETS connection.
        /// </summary>
        /// <returns></returns>
        public List<LanguagePair> GetSupportedLanguageDirections()
        {
            lock (this)
            {
                if (_Languages == null)
                {
                    // The list is assigned only after the reply arrives. If the request throws,
                    // the next call asks the server again.
                    ETSRequestGetLanguageDirections request = new ETSRequestGetLanguageDirections(this._ConnectionSettings);
                    string rawResults = request.Send();
                    // The list is created before parsing, so a reply with no usable entries leaves
                    // an empty, cached list.
                    _Languages = new List<LanguagePair>();

                    // The reply is a '+'-separated list of "Source/Target" names, e.g.
                    // "English/French+German/English"; Chop drops empty and whitespace-only
                    // pieces.
                    List<string> languageDefinitions = Chop(rawResults, '+');
                    List<string> isoLanguageDefinitions = null;

                    if (languageDefinitions != null)
                    {
                        if (isoLanguageDefinitions != null)
                        {
                            if (isoLanguageDefinitions.Count != languageDefinitions.Count)
                            {
                                isoLanguageDefinitions = null;
                            }
                        }

                        for (int i = 0; i < languageDefinitions.Count; i++)
                        {
                            string etsLanguageDir1 = languageDefinitions[i];
                            string etsLanguageDir2 = null;
                            if (isoLanguageDefinitions != null)
                            {
                                etsLanguageDir2 = isoLanguageDefinitions[i];
                            }
                            // Entries that do not split into exactly two parts are skipped.
                            // "English/French" gives ["English", "French"], which resolve to en
                            // and fr.
                            string[] languageDefinition = etsLanguageDir1.Split('/');
                            if (languageDefinition.Length == 2)
                            {
                                string sourceIsoLanguage = null;
                                string targetIsoLanguage = null;
                                if (!string.IsNullOrEmpty(etsLanguageDir2) && etsLanguageDir2.Length == 6)
                                {
                                    sourceIsoLanguage = etsLanguageDir2.Substring(0, 3);
                                    targetIsoLanguage = etsLanguageDir2.Substring(3);
                                }
                                CultureInfo source = GetCultureFromETSLanguage(languageDefinition[0], sourceIsoLanguage);
                                CultureInfo target = GetCultureFromETSLanguage(languageDefinition[1], targetIsoLanguage);
                                // A direction is kept only when both names are in the static map,
                                // so the cached list holds only directions this class can
                                // translate.
                                if (source != null && target != null)
                                {
                                    _Languages.Add(new LanguagePair(source, target));
                                }
                            }
                        }
                    }
                }
            }

            return _Languages;
        }

        //result string is project name prefixed with 2 character single-letter language code directions
        public List<string> GetETSProjects(LanguagePair langPair)
        {
            // The raw reply is cached under the lock; parsing below runs outside it on the cached
            // string.
            lock (this)
            {
                if (_ProjectsResults == null)
                {
                    ETSRequestGetProjects request = new ETSRequestGetProjects(this._ConnectionSettings);
                    _ProjectsResults = request.Send();
                }
            }

            List<string> result = new List<string>();

            // Each entry looks like "ef/Name": the prefix is decoded to a direction and the name
            // after the slash is returned. A name containing '/' splits into more than two parts
            // and is skipped.
            foreach (string dirProject in Chop(_ProjectsResults, '+'))
            {
                string[] bits = dirProject.Split('/');
                if (bits.Length != 2)
                {
                    continue; //ignore
                }

                LanguagePair etsPair = GetLanguageDirectionFromETSSingleLetterCodes(bits[0]);
                if (etsPair == null)
                {
                    continue;
                }

                // An entry is returned only when both its source and its target are AreCompatible
                // with the requested direction.
                if (langPair.SourceCulture.AreCompatible(etsPair.SourceCulture) &&
                    langPair.TargetCulture.AreCompatible(etsPair.TargetCulture))
                {
                    result.Add(bits[1]);
                }
            }

            return result;
        }

        //result string is sequence name prefixed with 2 character single-letter language code directions
        public List<string> GetETSSequences(LanguagePair langPair)
        {
            lock (this)
            {
                if (_SequencesResults == null)
                {
                    ETSRequestGetSequences request = new ETSRequestGetSequences(this._ConnectionSettings);
                    _SequencesResults = request.Send();
                }
            }

            List<string> result = new List<string>();

            // Same scheme as GetETSProjects, applied to the sequence list.
            foreach (string dirSequence in Chop(_SequencesResults, '+'))
            {
                string[] bits = dirSequence.Split('/');
                if (bits.Length != 2)
                {
                    continue; //ignore
                }

                LanguagePair etsPair = GetLanguageDirectionFromETSSingleLetterCodes(bits[0]);
                if (etsPair == null)
                {
                    continue;
                }

                if (langPair.SourceCulture.AreCompatible(etsPair.SourceCulture) &&
                    langPair.TargetCulture.AreCompatible(etsPair.TargetCulture))
                {
                    result.Add(bits[1]);
                }
            }

            return result;
        }

        private LanguagePair GetETSLanguageDirection(LanguagePair userLanguageDirection)
        {
            // Called for its side effect: it fills _Languages on first use, and an exception from
            // the request propagates from here.
            GetSupportedLanguageDirections();
            userLanguageDirection.SourceCulture.GetRegionNeutralCulture();
            userLanguageDirection.TargetCulture.GetRegionNeutralCulture();

            // The server list is scanned in order, so when several directions are compatible the
            // first one listed is returned.
            foreach (LanguagePair lp in _Languages)
            {
                if (userLanguageDirection.SourceCulture.AreCompatible(lp.SourceCulture) &&
                    userLanguageDirection.TargetCulture.AreCompatible(lp.TargetCulture))
                {
                    return lp;
                }
            }

            return null;
        }

        public bool IsSupported(LanguagePair languageDirection)
        {
            // True when some direction the server lists is compatible with the given one; this
            // call may send the direction-list request.
            return (GetETSLanguageDirection(languageDirection) != null);
        }

        public string Translate(string segment, LanguagePair languageDirection)
        {
            if (segment == null) { throw new ArgumentNullException("segment"); }
            if (languageDirection == null) { throw new ArgumentNullException("languageDirection"); }
            if (languageDirection.SourceCulture == null) { throw new ArgumentOutOfRangeException("languageDirection.SourceCulture"); }
            if (languageDirection.TargetCulture == null) { throw new ArgumentOutOfRangeException("languageDirection.TargetCulture"); }

            // The plain string becomes a one-text segment in the source culture, and the
            // translated segment is flattened with ToPlain, so tags never appear in the result.
            Segment segmentObj = new Segment(languageDirection.SourceCulture);
            segmentObj.Add(segment);
            Segment r = Translate(segmentObj, languageDirection);
            return r.ToPlain();
        }

        public Segment Translate(Segment segment, LanguagePair languageDirection)
        {
            // Translates with no sequence and no project.
            return Translate(segment, languageDirection, null, null);
        }

        private ETSRequestTranslation BuildETSRequestTranslation(Segment segment, LanguagePair languageDirection, string sequence, string project, out bool hasTags, out Dictionary<int, Tag> tagMapping)
        {
            if (segment == null) { throw new ArgumentNullException("segment"); }
            if (languageDirection == null) { throw new ArgumentNullException("languageDirection"); }
            if (languageDirection.SourceCulture == null) { throw new ArgumentOutOfRangeException("languageDirection.SourceCulture"); }
            if (languageDirection.TargetCulture == null) { throw new ArgumentOutOfRangeException("languageDirection.TargetCulture"); }

            //try to get languages if not already done so
            if (_Languages == null)
            {
                // Makes sure the server's direction list has been fetched before the direction is
                // matched.
                this.GetSupportedLanguageDirections();
                if (_Languages == null)
                {
                    throw new Exception("No supported language directions");
                }
            }

            // The request uses the pair from the server's own list rather than the caller's
            // cultures, so it carries the server's version of the direction.
            LanguagePair etsLanguageDirection = GetETSLanguageDirection(languageDirection);
            if (etsLanguageDirection == null)
            {
                throw new ArgumentException("Unsupported language direction: " + languageDirection);
            }

            // Requests are always built in ETSFormat.Sdlx; hasTags and tagMapping are returned to
            // the caller because the reply can only be parsed with the numbering produced here.
            string segStr = BuildETSRequestString(segment, ETSFormat.Sdlx, out hasTags, out tagMapping);
            ETSRequestTranslation r = new ETSRequestTranslation(_ConnectionSettings, etsLanguageDirection, segStr, ETSFormat.Sdlx, false, sequence, project);
            return r;
        }

        private ETSRequestTranslation BuildETSRequestTranslation(IList<Segment> segments, LanguagePair languageDirection, string sequence, string project, out bool hasTags, out IList<Dictionary<int, Tag>> tagMappings)
        {
            if (segments == null) { throw new ArgumentNullException("segment"); }
            if (languageDirection == null) { throw new ArgumentNullException("languageDirection"); }
            if (languageDirection.SourceCulture == null) { throw new ArgumentOutOfRangeException("languageDirection.SourceCulture"); }
            if (languageDirection.TargetCulture == null) { throw new ArgumentOutOfRangeException("languageDirection.TargetCulture"); }

            //try to get languages if not already done so
            if (_Languages == null)
            {
                this.GetSupportedLanguageDirections();
                if (_Languages == null)
                {
                    throw new Exception("No supported language directions");
                }
            }

            LanguagePair etsLanguageDirection = GetETSLanguageDirection(languageDirection);
            if (etsLanguageDirection == null)
            {
                throw new ArgumentException("Unsupported language direction: " + languageDirection);
            }

            // hasTags is set true for the whole batch, so every reply chunk is later parsed by the
            // tag parser; the i-th mapping in tagMappings belongs to the i-th segment.
            tagMappings = new List<Dictionary<int, Tag>>();
            hasTags = true;
            StringBuilder buf = new StringBuilder();
            Dictionary<int, Tag> tagMapping;
            bool segHasTags;
            string xmlSegStr;
            int segNo;
            foreach (Segment seg in segments)
            {
                xmlSegStr = BuildETSRequestString(seg, ETSFormat.Sdlx, out segHasTags, out tagMapping);
                tagMappings.Add(tagMapping);
                //generate a single pseudo-xml doc with segments wrapped in <TMSEG_n>...</TMSEG_n>
                segNo = tagMappings.Count; //1-based numbering
                buf.AppendFormat("<TMSEG_{0}>{1}</TMSEG_{0}>", segNo, xmlSegStr, segNo);
            }

            ETSRequestTranslation r = new ETSRequestTranslation(_ConnectionSettings, etsLanguageDirection, buf.ToString(), ETSFormat.Sdlx, false, sequence, project);
            return r;
        }

        public string BuildSettingsUri(LanguagePair languageDirection, string sequence, string project)
        {
            // A throwaway segment with empty text is enough to build the request; it is never sent
            // and only its URI is returned.
            Segment segment = new Segment(languageDirection.SourceCulture);
            segment.Add("");
            Dictionary<int, Tag> tagMapping;
            bool hasTags;
            ETSRequestTranslation request = BuildETSRequestTranslation(segment, languageDirection, sequence, project, out hasTags, out tagMapping);

            return request.BuildUri(false);
        }

        public IList<Segment> Translate(IList<Segment> segments, LanguagePair languageDirection, string sequence, string project)
        {
            IList<Dictionary<int, Tag>> tagMappings;

            bool hasTags;
            ETSRequestTranslation request = BuildETSRequestTranslation(segments, languageDirection, sequence, project, out hasTags, out tagMappings);
            // TrimEnd with an empty character array removes trailing white-space characters.
            string rawResults = request.Send().TrimEnd(new char[] { });

            IList<String> rawSegs = ChopTMSEGs(rawResults);

            // The reply must contain exactly one chunk per input segment, since chunk i is decoded
            // with tagMappings[i].
            if (rawSegs == null || rawSegs.Count != segments.Count)
            {
                throw new Exception("Invalid response");
            }

            List<Segment> results = new List<Segment>();

            Dictionary<int, Tag> tagMapping;
            for (int i = 0; i < rawSegs.Count; i++)
            {
                tagMapping = tagMappings[i];
                // Each chunk is trimmed at both ends before parsing, which the single-segment
                // Translate does not do.
                Segment parsedResult = ParseETSResponseString(rawSegs[i].Trim(), ETSFormat.Sdlx, languageDirection.TargetCulture, hasTags, tagMapping);
                results.Add(parsedResult);
            }

            return results;
        }

        //split a pseudo-xml docs such as <TMSEG_1>...</TMSEG_1> ... <TMSEG_n>...</TMSEG_n> into its component segments
        private IList<string> ChopTMSEGs(string s)
        {
            // Splits the batch reply by scanning from chopPosn: every segment must begin exactly
            // where the previous one ended, with nothing between them, and must close with an end
            // marker carrying the same number. "<TMSEG_1>Hallo</TMSEG_1>" yields ["Hallo"]; an
            // empty string yields an empty list.
            int startSegPosn = 0;
            int chopPosn = 0;
            int endSegPosn = 0;
            int len = s.Length;
            int segNo = -1; //segment number - to check that they go in the right sequence
            List<string> result = new List<string>();

            while (chopPosn < len)
            {
                startSegPosn = s.IndexOf("<TMSEG_", chopPosn, StringComparison.OrdinalIgnoreCase);
                // The start marker is matched case-insensitively, and any text before it (even
                // whitespace) makes IndexOf return a later position and fails the check.
                if (startSegPosn != chopPosn)
                {
                    throw new Exception("Invalid respose format (invalid start of segment marker)");
                }

                int thisSegNo = 0;
                startSegPosn += "<TMSEG_".Length;
                // Digits are accumulated in decimal; "<TMSEG_12>" gives 12.
                while (startSegPosn < len && s[startSegPosn] >= '0' && s[startSegPosn] <= '9')
                {
                    thisSegNo = thisSegNo * 10 + (s[startSegPosn] - '0');
                    startSegPosn++;
                }

                // Rejects a marker that runs off the end of the string, is not followed by '>', or
                // has number 0, which includes a marker with no digits at all.
                if (startSegPosn == len || s[startSegPosn] != '>' || thisSegNo == 0)
                {
                    throw new Exception("Invalid response format (expected closing angle bracket)");
                }

                //skip over closing '>'
                startSegPosn++;

                if (segNo >= 0)
                {
                    if (thisSegNo != segNo + 1)
                    {
                        throw new Exception("Invalid response format (segment numbers not consecutive)");
                    }
                    segNo = thisSegNo;
                }

                chopPosn = startSegPosn;

                string endTag = string.Format(CultureInfo.InvariantCulture, "</TMSEG_{0}>", thisSegNo);
                // The chunk is cut at the first closing marker with this number, so its inner
                // markup is kept verbatim for ParseETSResponseString.
                endSegPosn = s.IndexOf(endTag, chopPosn);

                if (endSegPosn < 0)
                {
                    throw new Exception("Invalid response format (end of segment marker not found)");
                }

                result.Add(s.Substring(chopPosn, endSegPosn - chopPosn));
                // Scanning resumes just after the closing marker, where the next segment's start
                // marker must sit.
                chopPosn = endSegPosn + endTag.Length;
            }

            return result;
        }

        public Segment Translate(Segment segment, LanguagePair languageDirection, string sequence, string project)
        {
            Dictionary<int, Tag> tagMapping;
            bool hasTags;
            ETSRequestTranslation request = BuildETSRequestTranslation(segment, languageDirection, sequence, project, out hasTags, out tagMapping);
            // A single-segment reply is parsed whole, with only trailing whitespace removed.
            string rawResults = request.Send().TrimEnd(new char[] { });

            return ParseETSResponseString(rawResults, ETSFormat.Sdlx, languageDirection.TargetCulture, hasTags, tagMapping);
        }

        public Dictionary<string, string> GetFormats()
        {
            // Abbreviations and descriptions come from two separate requests and are paired by
            // position; if the counts differ or both are empty, the dictionary stays empty and
            // that empty result is cached. A repeated abbreviation makes Add throw.
            lock (this)
            {
                if (_Formats == null)
                {
                    _Formats = new Dictionary<string, string>();

                    ETSRequest reqAbbrevs = new ETSRequestGetFormatAbbreviations(this._ConnectionSettings);
                    ETSRequest reqNames = new ETSRequestGetFormatDescriptions(this._ConnectionSettings);
                    string rawAbbrevs = reqAbbrevs.Send();
                    string rawNames = reqNames.Send();

                    List<string> abbrevs = Chop(rawAbbrevs, '+');
                    List<string> names = Chop(rawNames, '+');

                    if (abbrevs.Count == names.Count && abbrevs.Count > 0)
                    {
                        for (int i = 0; i < abbrevs.Count; i++)
                        {
                            _Formats.Add(abbrevs[i], names[i]);
                        }
                    }
                }
            }

            return _Formats;
        }

        /// <summary>
        /// Splits on sep, trims each piece and drops pieces that are empty or whitespace-only; "a+
        /// +b" gives ["a", "b"].
        /// </summary>
        private List<string> Chop(string s, char sep)
        {
            List<string> a = new List<string>();
            foreach (string e in s.Split(new char[] { sep }, StringSplitOptions.RemoveEmptyEntries))
            {
                string t = e.Trim();
                if (t.Length > 0)
                {
                    a.Add(t);
                }
            }
            return a;
        }

        private static string Encode(string text)
        {
            // HtmlAttributeEncode escapes characters such as & and <, so literal text cannot be
            // read back as tag markup.
            return HttpUtility.HtmlAttributeEncode(text);
        }

        /// <summary>
        /// Escapes only &amp; and &lt;, copying unchanged runs between them; "a&lt;b&amp;c" gives
        /// "a&amp;lt;b&amp;amp;c". When nothing needs escaping the input string itself is returned.
        /// </summary>
        private static string EncodeMinimal(string text)
        {
            if (String.IsNullOrEmpty(text))
                return text;

            StringBuilder sb = null;
            int copyFrom = 0;
            int i = 0;

            for (i = 0; i < text.Length; i++)
            {
                switch (text[i])
                {
                    case '&':
                    case '<':
                        if (sb == null)
                            sb = new StringBuilder();
                        if (i > copyFrom)
                            sb.Append(text.Substring(copyFrom, i - copyFrom));

                        // Only & and < get past the outer case labels, so the inner default cannot
                        // be reached.
                        switch (text[i])
                        {
                            case '&': sb.Append("&amp;"); break;
                            case '<': sb.Append("&lt;"); break;
                            default: throw new InvalidOperationException();
                        }

                        copyFrom = i + 1;
                        break;

                    default:
                        break;
                }
            }

            if (sb == null)
                return text;

            if (i > copyFrom)
                sb.Append(text.Substring(copyFrom));

            return sb.ToString();
        }

        /// <summary>
        /// An untagged segment becomes encoded plain text with a null mapping. Otherwise tags are
        /// numbered from 1 in order of appearance: start, placeholder and locked-content tags each
        /// take a new number recorded in tagMapping, and an end tag reuses its start tag's number
        /// found by Anchor. E.g. Text "Click ", Start (anchor 7), Text "here", End (anchor 7),
        /// Placeholder gives "Click &lt;1&gt;here&lt;/1&gt;&lt;2/&gt;".
        /// </summary>
        private string BuildETSRequestString(Segment segment, ETSFormat format, out bool hasTags, out Dictionary<int, Tag> tagMapping)
        {
            hasTags = segment.HasTags;
            tagMapping = null;

            if (!hasTags)
            {
                return Encode(segment.ToPlain());
            }

            tagMapping = new Dictionary<int, Tag>();
            Dictionary<int, int> tagPairing = new Dictionary<int, int>(); //maps other tag id to actual position

            int tagCount = 0;

            StringBuilder buf = new StringBuilder();
            foreach (SegmentElement e in segment.Elements)
            {
                if (e is Text)
                {
                    Text text = (Text)e;
                    buf.Append(Encode(text.Value));
                }
                else if (e is Tag)
                {
                    Tag tag = (Tag)e;
                    switch (tag.Type)
                    {
                        case TagType.Unknown:
                            // Unknown tags are dropped from the request, so their content is lost
                            // in the translation.
                            break; //not supported (by ETS at least)
                        case TagType.Start:
                            tagCount++;
                            tagMapping.Add(tagCount, tag);
                            // tagPairing links the start tag's Anchor to its number; a second
                            // start tag with the same Anchor makes Add throw.
                            tagPairing.Add(tag.Anchor, tagCount);
                            buf.Append(GenerateETSTag(tag, tagCount, format));
                            break;
                        case TagType.End:
                            int openTagPosn;
                            // An end tag whose start was never seen is left out of the request.
                            if (tagPairing.TryGetValue(tag.Anchor, out openTagPosn))
                            {
                                buf.Append(GenerateETSTag(tag, openTagPosn, format));
                            }
                            break; //ignore
                        case TagType.Placeholder:
                        case TagType.LockedContentStart: //equivalent to standalone tag
                        case TagType.LockedContentEnd:
                            tagCount++;
                            tagMapping.Add(tagCount, tag);
                            buf.Append(GenerateETSTag(tag, tagCount, format));
                            break;
                    }
                }
            }
            return buf.ToString();
        }

        private string GenerateETSTag(Tag tag, int tagNumber, ETSFormat format)
        {
            // Only Html and Sdlx are accepted; any other format throws before a tag is produced.
            if (format != ETSFormat.Html && format != ETSFormat.Sdlx)
            {
                throw new ArgumentException("Unsupported format", "format");
            }

            switch (tag.Type)
            {
                // In Html the number goes into a span id; in Sdlx the number itself is the tag
                // name, e.g. 3 gives "<3>".
                case TagType.Start:
                    if (format == ETSFormat.Html)
                    {
                        return string.Format(CultureInfo.InvariantCulture, "<span id={0}>", tagNumber);
                    }
                    else
                    {
                        return string.Format(CultureInfo.InvariantCulture, "<{0}>", tagNumber);
                    }
                case TagType.End:
                    if (format == ETSFormat.Html)
                    {
                        return string.Format(CultureInfo.InvariantCulture, "</span>", tagNumber);
                    }
                    else
                    {
                        return string.Format(CultureInfo.InvariantCulture, "</{0}>", tagNumber);
                    }
                case TagType.Placeholder:
                    if (format == ETSFormat.Html)
                    {
                        return string.Format(CultureInfo.InvariantCulture, "<span id={0}/>", tagNumber);
                    }
                    else
                    {
                        return string.Format(CultureInfo.InvariantCulture, "<{0}/>", tagNumber);
                    }
                // Locked-content boundaries are sent as standalone tags, "<n/>" in Sdlx, each with
                // its own number.
                case TagType.LockedContentStart:
                case TagType.LockedContentEnd:
                    if (format == ETSFormat.Html)
                    {
                        return string.Format(CultureInfo.InvariantCulture, "<span id={0}/>", tagNumber);
                    }
                    else
                    {
                        return string.Format(CultureInfo.InvariantCulture, "<{0}/>", tagNumber);
                    }
                default:
                    // Tag types with no case here produce no markup.
                    return string.Empty;
            }
        }

        /// <summary>
        /// An untagged reply becomes one HTML-decoded text. Otherwise the string is scanned for
        /// '&lt;': text between tags is decoded and added, and each tag must have the form
        /// &lt;n&gt;, &lt;/n&gt; or &lt;n/&gt; with n a number from tagMapping. E.g. "Klicken Sie
        /// &lt;1&gt;hier&lt;/1&gt;&lt;2/&gt;" gives text, a copy of tag 1, text, an end copy of tag
        /// 1 and a copy of tag 2.
        /// </summary>
        private Segment ParseETSResponseString(string s, ETSFormat format, CultureInfo culture, bool hasTags, Dictionary<int, Tag> tagMapping)
        {
            Segment seg = new Segment(culture);

            if (!hasTags)
            {
                seg.Add(HttpUtility.HtmlDecode(s));
                return seg;
            }

            int tagStart = -1;
            int posn = 0;
            int len = s.Length;
            string textChunk;

            while ((tagStart = s.IndexOf('<', posn)) >= 0)
            {
                //text upto <
                if (tagStart > posn)
                {
                    textChunk = s.Substring(posn, tagStart - posn);
                    seg.Add(HttpUtility.HtmlDecode(textChunk));
                    posn = tagStart;
                }
                // A '>' must exist after every '<'; this also keeps the digit loop below from
                // running past the end of the string.
                int tagEnd = s.IndexOf('>', tagStart);
                if (tagEnd < 0)
                {
                    throw new Exception("Invalid tag format (missing right angle bracket)");
                }

                TagType tagType = TagType.Unknown;
                // posn equals tagStart here in both branches above, so this steps over the '<'.
                posn++;
                if (s[posn] == '/')
                {
                    tagType = TagType.End;
                    posn++;
                }

                int tagNumber = 0;
                // Decimal digits build the tag number, so "<12>" gives 12; a tag with no digits
                // keeps 0 and is rejected next.
                while (s[posn] >= '0' && s[posn] <= '9')
                {
                    tagNumber = tagNumber * 10 + (s[posn] - '0');
                    posn++;
                }

                if (tagNumber == 0)
                {
                    throw new Exception("Invalid tag format (missing tag number)");
                }

                // A slash after the number marks a standalone tag; a slash both before and after
                // the number is rejected.
                if (s[posn] == '/')
                {
                    if (tagType != TagType.Unknown)//end tag with a slash isn't allowed
                    {
                        throw new Exception("Invalid tag format (slash following tag number)");
                    }
                    tagType = TagType.Placeholder;
                    posn++; //skip '/'
                }

                if (s[posn] != '>')
                {
                    throw new Exception("Invalid tag format (expected right angle bracket)");
                }

                if (tagType == TagType.Unknown)
                {
                    tagType = TagType.Start;
                }

                posn++; //skip '>'

                Tag tag;
                // Only numbers assigned while building the request are accepted; any other number
                // in the reply throws.
                if (!tagMapping.TryGetValue(tagNumber, out tag))
                {
                    throw new Exception("Invalid tag (not seen in input)");
                }

                // The mapped tag is copied, and only End overrides the copy's Type; for <n> and
                // <n/> the copy keeps the type it had in the source, so a locked-content tag comes
                // back with its locked-content type.
                tag = new Tag(tag);
                if (tagType == TagType.End)
                {
                    tag.Type = TagType.End;
                }

                seg.Add(tag); //add copy of tag for safety
            }

            // Any text after the last tag is decoded and appended.
            if (posn < len) //remainder (after last closing tag)
            {
                textChunk = s.Substring(posn, len - posn);
                seg.Add(HttpUtility.HtmlDecode(textChunk));
            }

            // When the rebuilt segment fails IsValid, DeleteTags is called with RetainOriginal.
            if (!seg.IsValid())
            {
                seg.DeleteTags(Segment.DeleteTagsAction.RetainOriginal);
            }

            return seg;
        }
    }
}
