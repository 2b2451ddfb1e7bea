// Stand-in for the host library's translation connection and translate data structs
// (Pass.AddIn.Core): what a translations add-in tells the host about one of its connections (a
// TM it answers from: its id, its name, the kinds of request it can answer and those switched
// on), and the tag formats in which it wants the texts of the requests. Both are field
// dictionaries, as the other structs.
namespace Pass.AddIn.Core
{
    public partial class CPAITransConnection
    {
        public string ID
        {
            get { return GetField<string>("ID"); }
            set { SetField("ID", value); }
        }

        public string Name
        {
            get { return GetField<string>("Name"); }
            set { SetField("Name", value); }
        }

        public TranslationType Type
        {
            get { return GetField<TranslationType>("Type"); }
            set { SetField("Type", value); }
        }

        public TranslationType ActiveTypes
        {
            get { return GetField<TranslationType>("ActiveTypes"); }
            set { SetField("ActiveTypes", value); }
        }
    }

    public partial class CPAITranslateData
    {
        public int TagFormatTranslate
        {
            get { return GetField<int>("TagFormatTranslate"); }
            set { SetField("TagFormatTranslate", value); }
        }

        public int TagFormatConcordance
        {
            get { return GetField<int>("TagFormatConcordance"); }
            set { SetField("TagFormatConcordance", value); }
        }
    }
}
