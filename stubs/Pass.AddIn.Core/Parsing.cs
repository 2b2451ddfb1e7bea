// Stand-in for the host library's parsing interfaces (Pass.AddIn.Core): the custom file that a
// parser add-in hands its resources and tokens to, and the file options the host keeps per file.
using System;

namespace Pass.AddIn.Core
{
    public enum enmCFProperties
    {
        EnSourceFile,
        EnTargetFile,
        EnCodePage,
        EnTargetCodePage
    }

    public enum enmFOProperties
    {
        EnSourceFile
    }

    public enum enmResourceProperties
    {
        EnResFlags,
        EnResCategory
    }

    public enum enmTokenProperties
    {
        EnToken,
        EnReplacementText,
        EnComment,
        EnMaxLen,
        EnMaxWidth,
        EnMaxHeight
    }

    /// <summary>
    /// The file being parsed. The host creates one per parse of a source file (listing its
    /// resources) or of a target file (generating it with the translations).
    /// </summary>
    public partial class CPAICustomFile : CPAIWrapperBase
    {
        private ICustomFileHost Host
        {
            get { return HostObject<ICustomFileHost>(); }
        }

        public object GetProperty(enmCFProperties property, PropSelectionType selection)
        {
            return Host.GetProperty(property, selection);
        }

        /// <summary>
        /// Opens a resource of the file for its tokens; null when the host declines it.
        /// </summary>
        public CPAIResource HandleResource(string type, string id, int flags, int lang)
        {
            return Wrap<CPAIResource>(Host.HandleResource(type, id, flags, lang));
        }

        /// <summary>
        /// The options of the source file (EnStandard) or of the target file (EnListInfo).
        /// </summary>
        public CPAIFileOptions GetFileOptions(PropSelectionType selection)
        {
            return Wrap<CPAIFileOptions>(Host.GetFileOptions(selection));
        }

        public void Log(ATLogType type, string text)
        {
            Host.Log(type, text);
        }
    }

    /// <summary>
    /// The options the host keeps for one file, by name.
    /// </summary>
    public partial class CPAIFileOptions : CPAIWrapperBase
    {
        public object GetProperty(string property)
        {
            return GetField<object>(property);
        }

        public object GetProperty(enmFOProperties property)
        {
            return GetField<object>(property.ToString());
        }

        public void SetProperty(string property, string value)
        {
            SetField(property, value);
        }

        public void SetProperty(string property, int value)
        {
            SetField(property, value);
        }
    }

    public partial class CPAIResource
    {
        public void SetProperty(enmResourceProperties property, int value)
        {
            SetField(property.ToString(), value);
        }

        /// <summary>
        /// The token to fill before HandleToken; index 0 is the next new token.
        /// </summary>
        public CPAIToken GetToken(int index, bool existing)
        {
            return Wrap<CPAIToken>(HostObject<IResourceHost>().GetToken(index, existing));
        }

        /// <summary>
        /// Hands the filled token to the host. When a target is generated, the host puts the
        /// translation into the token's replacement text.
        /// </summary>
        public void HandleToken()
        {
            HostObject<IResourceHost>().HandleToken();
        }
    }

    public partial class CPAIToken
    {
        public void SetProperty(enmTokenProperties property, string value)
        {
            SetField(property.ToString(), value);
        }

        public void SetProperty(enmTokenProperties property, int value)
        {
            SetField(property.ToString(), value);
        }

        public object GetProperty(enmTokenProperties property)
        {
            return GetField<object>(property.ToString());
        }
    }
}
