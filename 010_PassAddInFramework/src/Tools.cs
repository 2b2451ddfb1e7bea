/*
 * Gives an abstract tools component a do-nothing default for each call the host can make, so a
 * subclass overrides only the tools it offers. Each uint default returns 0 and
 * ToolGetExportTargetData returns false, without touching the objects passed in.
 */
using System.Collections.Generic;
using Pass.AddIn.Core;

namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Manages the Add-In tools (tag tools).
    /// </summary>
    public abstract class Tools : AddInComponentWithInstance
    {
        /// <summary>
        /// nIndex selects a tool, and toolInfo is left as it came, so a subclass that offers tools
        /// must override this.
        /// </summary>
        public virtual uint GetToolInfo(int nIndex, ref CPAIToolInfo toolInfo)
        {
            return 0;
        }

        public virtual uint GetTaggingData(int tagFormat, ref CPAITagging tagging)
        {
            return 0;
        }

        /// <summary>
        /// This is the only default here that returns false rather than 0.
        /// </summary>
        public virtual bool ToolGetExportTargetData(string format, CPAIExportTargetData data)
        {
            return false;
        }

        public virtual uint ToolHandleExport(string format, CPAIProject project, List<CPAIExportTargetFile> files)
        {
            return 0;
        }

        public virtual uint ToolOptimizeLayout(int nIndex, CPAIResource resource, CPAIOptimizeLayout options)
        {
            return 0;
        }

        public virtual uint ExecuteTool(int nIndex, CPAIApplicationTools apptools)
        {
            return 0;
        }
    }
}
