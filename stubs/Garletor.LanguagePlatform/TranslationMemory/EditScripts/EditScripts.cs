// Stand-in for the language platform's batch edits (Garletor.LanguagePlatform.TranslationMemory.EditScripts):
// a script of text replacements run over translation units.
using System.Collections.Generic;
using Garletor.LanguagePlatform.Core;

namespace Garletor.LanguagePlatform.TranslationMemory.EditScripts
{
    /// <summary>How an edited unit is stored; only server memories pass it on.</summary>
    public enum EditUpdateMode
    {
    }

    /// <summary>Replaces a text in the source or the target of a unit.</summary>
    public class EditActionSearchReplace
    {
        public EditActionSearchReplace(bool inTarget, string searchText, string replaceText)
        {
            InTarget = inTarget;
            SearchText = searchText;
            ReplaceText = replaceText;
        }

        public bool InTarget { get; set; }

        public string SearchText { get; set; }

        public string ReplaceText { get; set; }
    }

    public class EditScript
    {
        private readonly List<EditActionSearchReplace> _actions = new List<EditActionSearchReplace>();

        public List<EditActionSearchReplace> Actions
        {
            get { return _actions; }
        }
    }

    public static class EditScriptApplier
    {
        /// <summary>Runs the script's replacements over the text of the unit; tags stay.</summary>
        public static void Apply(EditScript script, TranslationUnit tu)
        {
            foreach (EditActionSearchReplace action in script.Actions)
            {
                Segment segment = action.InTarget ? tu.TargetSegment : tu.SourceSegment;
                if (segment == null || string.IsNullOrEmpty(action.SearchText))
                {
                    continue;
                }
                foreach (SegmentElement element in segment.Elements)
                {
                    Text text = element as Text;
                    if (text != null)
                    {
                        text.Value = text.Value.Replace(action.SearchText, action.ReplaceText ?? "");
                    }
                }
            }
        }
    }
}
