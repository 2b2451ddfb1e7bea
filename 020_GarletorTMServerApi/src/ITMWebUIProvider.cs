/*
 * Provider contract combining object, instance and message provider roles with disposal. Each
 * method returns an XPath-navigable XML document describing a web UI dialog, keyed by an
 * organization id plus the TM, container or parent ids involved.
 */
using System;

using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Api.ObjectModel;
using Garletor.Enterprise.Api.Services;

using System.Xml.XPath;

namespace Garletor.TMServer.Api
{
    	public interface ITMWebUIProvider : IObjectProvider, IInstanceProvider, IMessageProvider, IProviderBase<IMessageService>, IDisposable 
	{
		IXPathNavigable GetTranslationMemoryPropertiesDialogXml(Guid organizationId, Guid tmId);

		IXPathNavigable GetTMContainerPropertiesDialogXml(Guid organisationId, Guid containerId);

		/// <summary>
		/// Takes the object type as a string alongside organisation, parent and container ids,
		/// unlike the other methods, which take fixed id sets.
		/// </summary>
		IXPathNavigable GetTMGeneralPropertiesDialogXml(string objType, Guid organisationId, Guid parentId, Guid containerId);

		IXPathNavigable GetTranslationMemoryEditDialogXml(Guid organizationId, Guid tmId);

		/// <summary>
		/// Takes an array of TM ids rather than one, as does the language resource template dialog
		/// below.
		/// </summary>
		IXPathNavigable GetCreateFieldGroupTemplateFromTranslationMemoryDialogXml(Guid organizationId, Guid[] tmIds);

		IXPathNavigable GetTranslationMemoryImportDialogXml(Guid organizationId, Guid tmId);

		IXPathNavigable GetCreateTmFromTmDialogXml(Guid organizationId, Guid tmId);

		IXPathNavigable GetCreateLanguageResourceTemplateFromTMDialogXml(Guid organizationId, Guid[] tmIds);
        IXPathNavigable GetCreateEmptyFieldGroupTemplateDialogXml(Guid org, Guid parent);
	}
}
