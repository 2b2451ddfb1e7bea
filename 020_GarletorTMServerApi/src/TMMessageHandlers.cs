using System;
using System.Linq;

namespace Garletor.TMServer.Api
{
    /// <summary>
    /// A class that contains all the operation strings for the TM Server. This object is
    /// exposed so that the Enterprise can interact with the TM Web UI Provider (a.k.a. Server) and execute TM Server
    /// operations.
    /// </summary>
	public static class TMMessageHandlers
	{
        /// <summary>
        /// Registers a new Server database for TM Server to host Tm data.
        /// </summary>
        public const string RegisterDatabaseServer = "garletor.tm.registerdbsrv";
        /// <summary>
        /// Add attribute fields to the Tm.
        /// </summary>
        public const string AddFields = "garletor.tm.addfields";
        /// <summary>
        /// Adds TranslationUnits (TU) to the Tm.
        /// </summary>
        public const string AddTranslationUnits = "garletor.tm.addtus";
        /// <summary>
        /// Provides additional control over the process that adds TranslationUnits (TU) to the Tm.
        /// </summary>
        public const string AddTranslationUnitsMasked = "garletor.tm.addtusmasked";
        /// <summary>
        /// Apply Top level attribute field value to the TranslationUnits(s) that are in the Tm.
        /// </summary>
        public const string ApplyFieldsToTranslationUnits = "garletor.tm.aplyfieldstotu";
        /// <summary>
        /// Clone creates a fully populated, temporary Tm that can be accessed and searched. This 
        /// provides some of the features of a virtual Tm.
        /// </summary>
        public const string CloneTranslationMemory = "garletor.tm.clonetm";
        /// <summary>
        /// Creates a container that will hold a Translation Memory.
        /// </summary>
        public const string CreateContainer = "garletor.tm.createcontainer";
        /// <summary>
        /// Creates a Translation Memory in the underlying host database contianer.
        /// </summary>
        public const string CreateTranslationMemory = "garletor.tm.createtm";
        /// <summary>
        /// Creates a Language Resource object.
        /// </summary>
        public const string CreateLanguageResource = "garletor.tm.createlangres";
        /// <summary>
        /// Deletes a database container and the Tms it holds.
        /// </summary>
        public const string DeleteDatabase = "garletor.tm.deletedatabase";
        /// <summary>
        /// Deletes all the Tms in a container but does not delete the container itself.
        /// </summary>
        public const string DeleteContainerTMs = "garletor.tm.deletecontainertms";
        /// <summary>
        /// Deletes a Translation Memory.
        /// </summary>
        public const string DeleteTranslationMemory = "garletor.tm.deletetm";
        /// <summary>
        /// Deletes all Translation (TU) Units in a TM.
        /// </summary>
        public const string DeleteAllTranslationUnits = "garletor.tm.deleteall";
        /// <summary>
        /// Deletes a specified Translation (TU) Unit.
        /// </summary>
        public const string DeleteTranslationUnit = "garletor.tm.deletetu";
        /// <summary>
        /// Deletes all Translation (TU) Uinits that match a TM or their field values.
        /// </summary>
        public const string DeleteMatchingTranslationUnits = "garletor.tm.deletematchingtus";
        /// <summary>
        /// Deletes an array of  Translation (TU) Units.
        /// </summary>
        public const string DeleteTranslationUnits = "garletor.tm.deletetus";
        /// <summary>
        /// Deletes a given set of Translation (TU) Units with the use of iterators.
        /// </summary>
        public const string DeleteTranslationUnitsWithIterator = "garletor.tm.deletetuiter";
        /// <summary>
        /// Deletes a Tm field.
        /// </summary>
        public const string DeleteFieldGroupTemplate = "garletor.tm.deletefgt";
        /// <summary>
        /// Edits a given set of Translation (TU) Units. E.g. Add TUs
        /// </summary>
        public const string EditTranslationUnits = "garletor.tm.edittus";
        /// <summary>
        /// Edits a given set of Translation (TU) Units using the use of iterators. E.g. Add TUs
        /// </summary>
        public const string EditTranslationUnitsWithIterator = "garletor.tm.edittuiter";
        /// <summary>
        /// Adds an additional field pick list value to the given Tm field.
        /// </summary>
        public const string FieldGroupAddPicklistValue = "garletor.tm.fg.addpkval";
        /// <summary>
        /// Adds a set of fields with pick list values to a Tm.
        /// </summary>
        public const string FieldGroupAddRange = "garletor.tm.fg.addrange";
        /// <summary>
        /// Retrieves the atribute fields for a Tm.
        /// </summary>
        public const string FieldGroupCurrentFieldDefinitions = "garletor.tm.fg.getdef";
        /// <summary>
        /// Deletes a set of field values in the Tm.
        /// </summary>
        public const string FieldGroupDeleteFieldDefinitions = "garletor.tm.fg.delfdef";
        /// <summary>
        /// Renames a given attribute field in a Tm.
        /// </summary>
        public const string FieldGroupRenameField = "garletor.tm.fg.renamef";
        /// <summary>
        /// Each attribute field is given an old name and a new name for replacement.
        /// </summary>
        public const string FieldGroupRenameFieldOldNew = "garletor.tm.fg.renamefon";
        /// <summary>
        /// Deletes an attribute field from a Tm.
        /// </summary>
        public const string FieldGroupRemoveField = "garletor.tm.fg.delfield";
        /// <summary>
        /// Removes field pick list values from the TM.
        /// </summary>
        public const string FieldGroupRemovePicklistValue = "garletor.tm.fg.rmpklstval";
        /// <summary>
        /// Used to perform a scheduled batch Tm field group update.
        /// </summary>
        public const string FieldGroupTemplateBatchUpdate = "garletor.tm.fgt.btchupdt";
        /// <summary>
        /// Get Translation (TU) Units with the given characteristables.
        /// </summary>
        public const string GetTranslationUnits = "garletor.tm.gettus";
        /// <summary>
        /// Gets Translation (TU) Unit count in a Tm, with the given characteristables.
        /// </summary>
        public const string GetTranslationUnitCount = "garletor.tm.gettucount";
        /// <summary>
        /// Get a Tm based on the organization.
        /// </summary>
        public const string GetTranslationMemoriesByOrganization = "garletor.tm.sgetbyorg";
        /// <summary>
        /// Gets a set of Tms based on the Tm name.
        /// </summary>
        public const string GetTranslationMemoriesByName = "garletor.tm.sgetbyname";
        /// <summary>
        /// Gets a set of Tms based on the Tm guid.
        /// </summary>
        public const string GetTranslationMemoriesById = "garletor.tm.sgetbyid";
        /// <summary>
        /// Gets a Tm based on its container id.
        /// </summary>
        public const string GetTranslationMemoriesByContainer = "garletor.tm.sgetbycontainer";
        /// <summary>
        /// Gets duplicates (Translation (TU) Units with the same source) in the Tm according to the duplication options.
        /// </summary>
        public const string GetDuplicateTranslationUnits = "garletor.tm.getduptu";
        /// <summary>
        /// Gets a Tm Fuzzy Index performance statistics.
        /// Note: This returns data only if the TM Server has computed the fuzzy index statistics. These statistics are not 
        /// available if the fuzzy index is turned off.
        /// </summary>
        public const string GetTmSetupPerformanceStats = "garletor.tm.getperformancestats";
        /// <summary>
        /// Checks to see if the Tm is locked.
        /// </summary>
        public const string CheckTmIsBusy = "garletor.tm.checkisbusy";
        /// <summary>
        /// Gets the Language Resource by culture.
        /// </summary>
        public const string GetTMLanguageResourcesByCulture = "garletor.tm.lrg.getbycult";
        /// <summary>
        /// Gets the Language Resource by type.
        /// </summary>
        public const string GetTMLanguageResourcesByType = "garletor.tm.lrg.getbytype";
        /// <summary>
        /// Gets the Language Resource by culture and type.
        /// </summary>
        public const string GetTMLanguageResourcesByCultureAndType = "garletor.tm.lrg.getbyculttype";
        /// <summary>
        /// Gets all Language Resources.
        /// </summary>
        public const string GetAllTMLanguageResources = "garletor.tm.lrg.getall";
        /// <summary>
        /// Gets the Language Resource Group Template.
        /// </summary>
        public const string GetTMLanguageResourceGroupTemplate = "garletor.tm.lrgt.get";
        /// <summary>
        /// Updates the Language Resource Group Template.
        /// </summary>
		public const string LanguageResourceGroupTemplateUpdate = "garletor.tm.lrgt.updt";
        /// <summary>
        /// Schedules Language Resource Group Template update to later time.
        /// </summary>
        public const string LanguageResourceGroupTemplateScheduledUpdate = "garletor.tm.lrgt.schedupdt";
        /// <summary>
        /// Deletes the Language Resource Group Template.
        /// </summary>
        public const string LanguageResourceGroupTemplateDelete = "garletor.tm.lrgt.delete";
        /// <summary>
        /// Sets the context on data in a Tm.
        /// </summary>
        public const string SetTmRelatedObject = "garletor.tm.setrltdobj";
        /// <summary>
        /// Reindexes a given set or array of Translation (TU) Units.
        /// </summary>
        public const string ReindexTranslationUnits = "garletor.tm.reindextus";
        /// <summary>
        /// Reindexes a whole Translation Memory. This operation is synchronous, so should only be when
        /// a fast response is expected.
        /// </summary>
        public const string ReindexTm = "garletor.tm.reindextm";
        /// <summary>
        /// Reindexes a whole Translation Memory. This operation is not synchronous (async) so       
        /// it returns to the calling client a little before it is actually completed. Use when Tm is
        /// large and should not hold up the TM usage.
        /// </summary>
        public const string AsyncReindexTm = "garletor.tm.asyncreindextm";
        /// <summary>
        /// Recomputes the stats for a Translation Memory. This operation is synchronous, so should only be when
        /// a fast response is expected.
        /// </summary>
        public const string RecomputeStatistics = "garletor.tm.recomputestatistics";
        /// <summary>
        /// Recomputes the stats for a Translation Memory. This operation is not synchronous (async) so
        /// it returns to the calling client a little before it is actually completed. Use when Tm is
        /// large and should not hold up the TM usage.
        /// </summary>
        public const string AsyncRecomputeStatistics = "garletor.tm.asyncrecomputestatistics";
        /// <summary>
        /// Search on a Translation Unit, using its characteristable set.
        /// </summary>
        public const string SearchSegments = "garletor.tm.searchsegments";
        /// <summary>
        /// Search on a Translation Unit, using its characteristable set and masking.
        /// </summary>
        public const string SearchSegmentsMasked = "garletor.tm.searchsegmentsmasked";
        /// <summary>
        /// Search on a Translation Unit using only plain text.
        /// </summary>
        public const string SearchText = "garletor.tm.searchtext";
        /// <summary>
        /// Search the Translation Units directly.
        /// </summary>
        public const string SearchTranslationUnits = "garletor.tm.searchtus";
        /// <summary>
        /// Search the Translation Units directly, using masking.
        /// </summary>
        public const string SearchTranslationUnitsMasked = "garletor.tm.searchtusmasked";
        /// <summary>
        /// Imports a Tmx file into a TM Server Tm.
        /// </summary>
        public const string TmxImport = "garletor.tm.tmximp";
        /// <summary>
        /// Imports a Tmx in chunks, so the interation can be monitored.
        /// This operation is not synchronous (async) so      
        /// it returns to the calling client a little before it is actually completed. Use when file is large.
        /// </summary>
        public const string AsynchronousTmImport = "garletor.tm.asynctmximp";
        /// <summary>
        /// Export the Tm as Tmx in chunks, so the interation can be monitored.
        /// This operation is not synchronous (async) so      
        /// it returns to the calling client a little before it is actually completed. Use when file is large.
        /// </summary>
        public const string AsynchronousTmxExport = "garletor.tm.asynctmxexp";
        /// <summary>
        /// Import of a bilingual file.
        /// </summary>
        public const string AsynchronousBilingualFileImport = "garletor.tm.asyncbifimp";        
        /// <summary>
        /// Synchronizes a merged set of Tms by their organizational field groups (attribute fields).
        /// </summary>
        public const string SynchronizeFields = "garletor.tm.syncfields";
        /// <summary>
        /// Updates a Tm by adding field group (attribute fields) tothe Tm.
        /// </summary>
        public const string UpdateTmFields = "garletor.tm.updateTmfields";
        /// <summary>
        /// Update a template by adding the field group.,
        /// </summary>
        public const string UpdateTemplateFields = "garletor.tm.updtmpltfields";
        /// <summary>
        /// Updates the field group (attribute fields) of a Tm.
        /// </summary>
        public const string UpdateFields = "garletor.tm.updatefields";
        /// <summary>
        /// Updates one or more chosen Tms. This allows the updates to be applied to any given TM, once you locate them.
        /// </summary>
        public const string UpdateTranslationMemories = "garletor.tm.updatetms";
        /// <summary>
        /// Updates an array or set of Translation (TU) Units.
        /// </summary>
        public const string UpdateTranslationUnits = "garletor.tm.updatetus";
        /// <summary>
        /// Updates a TM Container.
        /// </summary>
        public const string UpdateContainer = "garletor.tm.updatecontainer";
        /// <summary>
        /// Updates the fuzzy index tuning settings in a Tm.
        /// </summary>
        public const string UpdateFuzzyIndexTuningSettings = "garletor.tm.updatefuzzyindexsettings";
        /// <summary>
        /// Gets the fuzzy index tuning settings in a Tm.
        /// </summary>
        public const string GetFuzzyIndexTuningSettings = "garletor.tm.getfuzzyindexsettings";
        /// <summary>
        /// Gets the Container Properties in XML format, so it can be interpreted by the Web UI Client (or calling client).
        /// </summary>
		public const string GetTMContainerPropertiesDialogXml = "garletor.tm.getcontainerproperties";
        /// <summary>
        /// Gets the Tm Properties in XML format, so it can be interpreted by the Web UI Client (or calling client).
        /// </summary>
        public const string GetTranslationMemoryPropertiesDialogXml = "garletor.tm.gettmproperties";
        /// <summary>
        /// Gets the Tm Properties for adding a Tm in XML format, so it can be interpreted by the Web UI Client (or calling client).
        /// </summary>
        public const string GetTranslationMemoryAddDialogXml = "garletor.tm.gettmadd";
        /// <summary>
        /// Gets the Tm Properties for editing a Tm in XML format, so it can be interpreted by the Web UI Client (or calling client).
        /// </summary>
        public const string GetTranslationMemoryEditDialogXml = "garletor.tm.gettmedit";
        /// <summary>
        /// Gets the Tm Properties for importing a Tm in XML format, so it can be interpreted by the Web UI Client (or calling client).
        /// </summary>
        public const string GetTranslationMemoryImportDialogXml = "garletor.tm.gettmimport";
        /// <summary>
        /// Gets the Tm Properties for attribute creation from a Tm(s) in XML format, so it can be interpreted by the Web UI Client (or calling client).
        /// </summary>
		public const string CreateFieldGroupTemplateFromTranslationMemoriesDialogXml = "garletor.tm.createfgt";
        /// <summary>
        /// Gets the Tm Properties for attribute creation in the Tm in XML format, so it can be interpreted by the Web UI Client (or calling client).
        /// </summary>
        public const string CreateEmptyFieldGroupTemplateDialogXml = "garletor.tm.createemptyfgt";
        /// <summary>
        /// Gets the Tm Properties for Language Resource creation from a Tm in XML format, so it can be interpreted by the Web UI Client (or calling client).
        /// </summary>
		public const string CreateLanguageResourceTemplateFromTMDialogXml = "garletor.tm.createlrgt";
        /// <summary>
        /// Gets the Tm Properties in XML format, so it can be interpreted by the Web UI Client (or calling client). 
        /// </summary>
		public const string GetTMGeneralPropertiesDialogXml = "garletor.tm.getgeneralproperties";
        /// <summary>
        /// Update the system Translation (TU) Unit count for architecture.
        /// </summary>
        public const string UpdateSystemTuCount = "garletor.tm.counttus";
        /// <summary>
        /// Get the current total Translation (TU) Unit count for architecture.
        /// </summary>
        public const string GetCurrentTuCount = "garletor.tm.gettotaltucount";
        /// <summary>
        /// Checks to see if the license given to the TmServer has the capabilty to handle the current
        /// Translation (TU) Unit surrent count.
        /// </summary>
        public const string CheckTUCountLicense = "garletor.tm.checktulicense";
	}
}
