using System;

using Pass.AddIn.Framework;
using Pass.AddIn.Core;

using DnDesktopTM.Data;
using DnDesktopTM.Tools;
using DnDesktopTM.TranslationManagers;

namespace DnDesktopTM
{
	/// <summary>
	/// The glossary translation of this add-in (tag glossarytranslation): the host reaches the
	/// project glossaries through it, and each call goes to the project glossaries manager.
	/// </summary>
	public class GlossaryTranslator : GlossaryTranslation
	{
		private ProjectGlossariesManager m_Manager;

		public override int Initialize()
		{
			m_Manager = new ProjectGlossariesManager(new TranslationsCallback(this.ApplicationTools, this.PAIAddIn));
			GlobalVariables.GlossariesManager = m_Manager;
			return 0;
		}

		public override int Destroy()
		{
			m_Manager.RemoveProjectGlossaries();
			return 0;
		}

		/// <summary>
		/// Sets the glossary's state from its index; the index is checked against the glossary
		/// file itself, so the time stamp is not needed.
		/// </summary>
		public override int GetIndexState(DateTime timestamp, CPAIGlossary glossary, CPAIProject project)
		{
			m_Manager.GetIndexValidity(glossary, project);
			return 0;
		}

		public override int CreateGlossaryIndex(CPAIGlossary glossary, CPAIProject project)
		{
			m_Manager.CreateGlossaryIndex(glossary);
			return 0;
		}

		public override int CloseGlossary(CPAIGlossary glossary, CPAIProject project)
		{
			m_Manager.CloseGlossaryIndex(glossary);
			return 0;
		}

		public override int OnAddGlossary(CPAIGlossary glossary, CPAIProject project)
		{
			m_Manager.AddGlossary(glossary, project);
			return 0;
		}

		public override int OnRemoveGlossary(CPAIGlossary glossary, CPAIProject project)
		{
			m_Manager.RemoveGlossary(glossary);
			return 0;
		}

		/// <summary>
		/// Translates the string from one glossary at once, into trans.
		/// </summary>
		public override int TranslateFromGlossary(CPAIGlossary glossary, CPAIProject project, string str, int minmatch, CPAITranslations trans)
		{
			m_Manager.RequestAutoTranslation(glossary, GetReqData(project, str, minmatch, TMConstants.GlossarySearchMaxCount, trans), trans);
			return 0;
		}

		/// <summary>
		/// Searches the project's glossaries by the kind of trans: fuzzy matches and concordances
		/// come back later under trans's cookie, terms at once into trans; a term check writes each
		/// error to the log.
		/// </summary>
		public override int TranslateFromProject(CPAIProject project, string str, int minmatch, CPAITranslations trans)
		{
			TranslationReqData reqData = GetReqData(project, str, minmatch, TMConstants.ProjectSearchMaxCount, trans);
			switch (trans.GetType())
			{
				case TranslationType.FuzzyMatch:
					m_Manager.SetGlossaryTMJob(new TMTranslationJob(reqData, GetProviders(project)));
					break;
				case TranslationType.Concordance:
					m_Manager.SetGlossaryTMJob(new TMConcordanceJob(reqData, GetProviders(project)));
					break;
				case TranslationType.Terminology:
					TerminologyReqData termData = new TerminologyReqData();
					termData.ProjectId = reqData.ProjectId;
					termData.SrcStr = str;
					termData.SrcLang = reqData.SrcLang;
					termData.TrgLang = reqData.TrgLang;
					termData.Cookie = reqData.Cookie;
					m_Manager.GetSyncTerminology(new TMTerminologyJob(termData, GetProviders(project)), trans);
					break;
				case TranslationType.TermCheck:
					TerminologyCheckData checkData = new TerminologyCheckData();
					checkData.ProjectId = reqData.ProjectId;
					checkData.SrcStr = str;
					checkData.SrcLang = reqData.SrcLang;
					checkData.TrgLang = reqData.TrgLang;
					string trgStr = null;
					trans.GetTargetString(ref trgStr);
					checkData.TrgStr = trgStr;
					checkData.TermCheck = true;
					m_Manager.CheckToken(checkData);
					foreach (string message in checkData.ErrMsgList)
					{
						this.ApplicationTools.WriteLog(message, ATLogType.Warning);
					}
					break;
			}
			return 0;
		}

		/// <summary>
		/// Stores the translation into the glossary; the glossary's thread does it after the
		/// searches queued before.
		/// </summary>
		public override int StoreTranslation(CPAIGlossary glossary, CPAIProject project, string srcstr, string trnstr, ushort lang1, ushort lang2, int cat)
		{
			TranslationStoreData storeData = new TranslationStoreData();
			storeData.ProjectId = (int)project.GetProperty(ProjectProperties.PropertyID_ProjectID);
			storeData.SrcStr = srcstr;
			storeData.TrgStr = trnstr;
			storeData.SrcLang = lang1;
			storeData.TrgLang = lang2;
			storeData.GloPath = glossary.Path;
			m_Manager.SetGlossaryStoreJob(glossary, new TMStoreJob(storeData));
			return 0;
		}

		private static TranslationReqData GetReqData(CPAIProject project, string str, int minmatch, int maxcount, CPAITranslations trans)
		{
			int srcLang = 0;
			int trgLang = 0;
			int cookie = 0;
			trans.GetLanguages(ref srcLang, ref trgLang);
			trans.GetAsyncCookie(ref cookie);

			TranslationReqData reqData = new TranslationReqData();
			reqData.ProjectId = (int)project.GetProperty(ProjectProperties.PropertyID_ProjectID);
			reqData.SrcStr = str;
			reqData.SrcLang = srcLang;
			reqData.TrgLang = trgLang;
			reqData.MinMatch = minmatch;
			reqData.MaxCount = maxcount;
			reqData.Cookie = cookie;
			return reqData;
		}

		/// <summary>
		/// Every glossary of the project.
		/// </summary>
		private static TranslationProviders GetProviders(CPAIProject project)
		{
			TranslationProviders providers = new TranslationProviders();
			CPAIGlossary glossary;
			for (int i = 0; (glossary = project.GetGlossary(i)) != null; i++)
			{
				TranslationProvider provider = new TranslationProvider();
				provider.Type = ProviderType.Glossary;
				provider.FilePath = glossary.Path;
				provider.ProjectId = (int)project.GetProperty(ProjectProperties.PropertyID_ProjectID);
				providers.AddTranslationProvider(provider);
			}
			return providers;
		}
	}
}
