// Stand-in for the host library's project and glossary objects (Pass.AddIn.Core): the project a
// glossary provider is asked about, the glossary struct the host hands it (a field dictionary, as
// the other structs), and the add-in's data folder.
namespace Pass.AddIn.Core
{
    /// <summary>Where a glossary belongs: to the project, or embedded in it.</summary>
    public enum GlossaryContext
    {
        Project = 0,
        Embedded = 1
    }

    /// <summary>The state of a glossary's index, as the host shows it.</summary>
    public enum GlossaryState
    {
        NewGlossary = 0,
        ValidIndex = 1,
        IndexNeedRebuild = 2,
        Indexing = 3,
        Error = 4,
        READY = ValidIndex,
        IN_PROGRESS = Indexing,
        ERROR = Error
    }

    public enum ProjectProperties
    {
        PropertyID_ProjectID,
        PropertyID_ProjectName,
        PropertyID_ProjectDir
    }

    public partial class CPAIAddIn
    {
        public string GetDataFolder()
        {
            return HostObject<IAddInHost>().GetDataFolder();
        }
    }

    public partial class CPAIProject
    {
        public object GetProperty(ProjectProperties property)
        {
            return HostObject<IProjectHost>().GetProperty(property);
        }

        /// <summary>The project's glossary at the index; null past the last one.</summary>
        public CPAIGlossary GetGlossary(int index)
        {
            return Wrap<CPAIGlossary>(HostObject<IProjectHost>().GetGlossary(index));
        }
    }

    /// <summary>
    /// A glossary of the project. Languages are the glossary's language ids, the source first,
    /// separated by commas; Flags say what the glossary is used for.
    /// </summary>
    public partial class CPAIGlossary
    {
        public string Path
        {
            get { return GetField<string>("Path"); }
        }

        public GlossaryContext Context
        {
            get { return GetField<GlossaryContext>("Context"); }
        }

        public string Languages
        {
            get { return GetField<string>("Languages"); }
        }

        public int Flags
        {
            get { return GetField<int>("Flags"); }
        }

        public GlossaryState State
        {
            get { return GetField<GlossaryState>("State"); }
            set { SetField("State", value); }
        }

        public string StateMessage
        {
            get { return GetField<string>("StateMessage"); }
            set { SetField("StateMessage", value); }
        }
    }
}
