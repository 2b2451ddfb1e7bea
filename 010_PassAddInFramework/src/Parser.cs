using System.Windows.Forms;
using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Manages the Add-In Parser.
    /// </summary>
    public abstract class Parser : AddInComponentWithInstance, IPAINetParser
    {
        #region Public Methods
        /// <summary>
        /// Iterates custom file options.
        ///
        /// Not used in localization formats.
        /// </summary>
        /// <param name="fileOptions">An array of CPAIFileOptions containing all loaded file types.</param>
        /// <param name="select">A value identifying what file types to enumerate.</param>
        /// <returns>Returns S_OK if successful, S_FALSE if unsuccessful, S_UNIMPLEMENTED if unused.</returns>
        /// <remarks>
        /// Implementations of this method must not use index 0! The Add-In Parser does not operate this method due to
        /// the parser data not being avaliable at the given input. To operate this method the parser must be fully
        /// loaded which can only occur when File Types have been loaded which occurs once.
        /// </remarks>
        public virtual int EditCustomFileOptions(CPAIFileOptions[] fileOptions, int select)
        {
            // The default returns 0. ComponentLoader lists only methods that a subclass
            // redeclares, so the host can skip the defaults.
            return 0;
        }

        /// <summary>
        /// Returns custom parser information.
        /// </summary>
        /// <param name="parserData">The requested parserData.</param>
        /// <returns>Returns S_OK if successful, S_FALSE if unsuccessful, S_UNIMPLEMENTED if unused.</returns>
        public virtual int GetCustomParserData(ref CPAICustomParserData parserData)
        {
            return 0;
        }

        /// <summary>
        /// Retrieves a target path rule based on the index.
        /// </summary>
        /// <returns>Returns S_OK if index is found, S_FALSE if index is invalid, S_UNIMPLEMENTED if unused.</returns>
        public virtual int GetTargetPathRule(int index, ref string name, ref string desc, ref string path)
        {
            return 0;
        }

        /// <summary>
        /// Parses a file.
        /// </summary>
        public virtual long ParseFile(string filename, enmParsingTypes action, CPAICustomFile customFile)
        {
            return 0L;
        }

        /// <summary>
        /// Queries whether the parser can provide a custom target path.
        /// </summary>
        /// <param name="par">The PAR file to process.</param>
        /// <returns>Returns S_OK if valid, S_FALSE if invalid, S_UNIMPLEMENTED of unused.</returns>
        public virtual int QueryTargetPath(string par, string projectpath, string srcpath, int langid, ref string result)
        {
            return 0;
        }

        /// <summary>
        /// Iterates custom resource options
        /// </summary>
        /// <returns>Returns S_OK if successful, S_FALSE if unsuccessful, S_UNIMPLEMENTED if unused.</returns>
        public virtual int EditCustomRscOptions(CPAIResource[] resources)
        {
            return 0;
        }
        #endregion

        /// <summary>
        /// The explicit interface members forward to the virtual methods, so overrides are reached
        /// through the interface too.
        /// </summary>
        int IPAINetParser.GetCustomParserData(ref CPAICustomParserData parserData)
        {
            return GetCustomParserData(ref parserData);
        }
        
        int IPAINetParser.EditCustomFileOptions(CPAIFileOptions[] fileOptions, int select)
        {
            return EditCustomFileOptions(fileOptions, select);
        }
        
        int IPAINetParser.EditCustomRscOptions(CPAIResource[] resources)
        {
            return EditCustomRscOptions(resources);
        }
        
        int IPAINetParser.GetTargetPathRule(int index, ref string name, ref string desc, ref string path)
        {
            return GetTargetPathRule(index, ref name, ref desc, ref path);
        }
        
        int IPAINetParser.QueryTargetPath(string par, string projectpath, string srcpath, int langid, ref string result)
        {
            return QueryTargetPath(par, projectpath, srcpath, langid, ref result);
        }
    }
}
