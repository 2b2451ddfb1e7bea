// Stand-in for the members of the host library (Pass.AddIn.Core) that the HTML and help-project
// parser calls: the list info with the code pages of a file, resource data that the host keeps
// as it is (embedded files), named file properties, and the project a file belongs to.
using System;
using System.Collections.Generic;
using System.IO;

namespace Pass.AddIn.Core
{
    public partial interface ICustomFileHost
    {
        /// <summary>The list info of the file (a field dictionary); autoListInfo tells whether the host made it up.</summary>
        IntPtr GetListInfo(ref bool autoListInfo);

        /// <summary>Resource data (a field dictionary whose "Data" holds the bytes).</summary>
        IntPtr CreateResData(byte[] data, int size, bool copy);

        /// <summary>A resource whose content is the data as it is, not tokens.</summary>
        IntPtr HandleInternalResource(object type, string id, IntPtr resData);
    }

    public partial class CPAICustomFile
    {
        /// <summary>A named option of the source file (EnStandard) or of the target file (EnListInfo).</summary>
        public object GetProperty(string property, PropSelectionType selection)
        {
            return GetFileOptions(selection).GetProperty(property);
        }

        public CPAIProject GetProject()
        {
            return GetFileOptions(PropSelectionType.EnStandard).GetProject();
        }

        public CPAIListInfo GetListInfo(ref bool autoListInfo)
        {
            return Wrap<CPAIListInfo>(HostObject<ICustomFileHost>().GetListInfo(ref autoListInfo));
        }

        public CPAIResData CreateResData(byte[] data, int size, bool copy)
        {
            return Wrap<CPAIResData>(HostObject<ICustomFileHost>().CreateResData(data, size, copy));
        }

        /// <summary>Hands the data over as a resource of the type (a name or a number); null when the host declines it.</summary>
        public CPAIResource HandleInternalResource(object type, string id, CPAIResData resData)
        {
            return Wrap<CPAIResource>(HostObject<ICustomFileHost>().HandleInternalResource(type, id, resData.GetPtr()));
        }
    }

    public partial class CPAIFileOptions
    {
        /// <summary>The project of the file; null when the host has no project open.</summary>
        public CPAIProject GetProject()
        {
            return Wrap<CPAIProject>(GetField<IntPtr>("Project"));
        }
    }

    public partial class CPAIResource
    {
        public void SetProperty(string property, byte[] value)
        {
            SetField(property, value);
        }

        public CPAIProject GetProject()
        {
            return Wrap<CPAIProject>(GetField<IntPtr>("Project"));
        }
    }

    /// <summary>The code pages of a file: CodePage1 of the source, CodePage2 of the target.</summary>
    public class CPAIListInfo : CPAIWrapperBase
    {
        public int CodePage1
        {
            get { return GetField<int>("CodePage1"); }
        }

        public int CodePage2
        {
            get { return GetField<int>("CodePage2"); }
        }
    }

    /// <summary>Data that the host keeps as it is.</summary>
    public class CPAIResData : CPAIWrapperBase
    {
        /// <summary>Writes the data to the file.</summary>
        public void WriteToFile(ref string path)
        {
            File.WriteAllBytes(path, GetField<byte[]>("Data"));
        }
    }
}
