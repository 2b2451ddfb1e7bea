/*
 * Builds the parameters for an ETS translation request. Each overload funnels into the
 * seven-argument constructor. That constructor maps both cultures of the language pair to ETS
 * language codes and adds format, language, project or sequence, mode, charset and the source
 * text.
 */
using System;

using Garletor.LanguagePlatform.Core;

namespace Garletor.LanguagePlatform.ETSConnector
{
	internal enum ETSFormat { Ansi, Sgml, Html, Sdlx };

	internal class ETSRequestTranslation : ETSPostRequest
	{
		public ETSRequestTranslation(ETSConnectionParameters cp, LanguagePair dir, string sourceSegment)
			: this(cp, dir, sourceSegment, ETSFormat.Ansi, false, null, null)
		{ }

		public ETSRequestTranslation(ETSConnectionParameters cp, LanguagePair dir, string sourceSegment, ETSFormat format)
			: this(cp, dir, sourceSegment, format, false, null, null)
		{ }

		/// <summary>
		/// returnScore only changes the query passed to the base class, from "translate" to
		/// "translate=transindex".
		/// </summary>
		public ETSRequestTranslation(
			ETSConnectionParameters cp,
			LanguagePair dir,
			string sourceSegment,
			ETSFormat format,
			bool returnScore,
			string sequence,
			string project)
			: base(cp, 
				returnScore ? "translate=transindex" : "translate")
		{
			string sourceLanguage = ETSServiceProxy.GetETSLanguageFromCulture(dir.SourceCulture);
			string targetLanguage = ETSServiceProxy.GetETSLanguageFromCulture(dir.TargetCulture);

			// A culture with no ETS mapping stops construction before any parameter is added.
			if (sourceLanguage == null)
			{
				throw new Exception("Unsupported source language");
			}
			if (targetLanguage == null)
			{
				throw new Exception("Unsupported target language");
			}

			switch (format)
			{
				case ETSFormat.Sgml:
					_Parameters.Add("format", "sgml");
					break;
				case ETSFormat.Html:
					_Parameters.Add("format", "html");
					break;
				case ETSFormat.Sdlx:
					_Parameters.Add("format", "sdlx");
					break;
				case ETSFormat.Ansi:
				default:
					_Parameters.Add("format", "ansi");
					break;
			}
			// Example: source code "xx" and target code "yy" give the language value "xx/yy".
			_Parameters.Add("language", String.Format("{0}/{1}", sourceLanguage, targetLanguage));

			// Sequences and projects are alternative parameters; one of them is always set.
			if (!String.IsNullOrEmpty(project))
			{
				// A non-empty project wins over the sequence, so passing both sends only the
				// project. Passing neither sends the sequence "core".
				_Parameters.Add("project", project);
			}
			else if (!String.IsNullOrEmpty(sequence))
			{
				_Parameters.Add("sequence", sequence);
			}
			else
			{
				// Fall back to the default "core" sequence.
				_Parameters.Add("sequence", "core");
			}

			_Parameters.Add("mode", "text");

			// Request an unambiguous charset for the response.
			_Parameters.Add("charset", "utf-8");

			// The source text is added last and stored unencoded.
			_Parameters.Add("srctext", sourceSegment);
		}
	}
}
