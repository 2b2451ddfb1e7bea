// Stand-in for the host library's CPAI* wrapper classes (Pass.AddIn.Core). A wrapper is attached
// to a pointer that the host hands over. In this stand-in the pointer is a GCHandle of the host's
// object: an interface of HostObjects.cs for the host's interfaces, and a field dictionary for the
// host's plain structs.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Pass.AddIn.Core
{
    public abstract class CPAIWrapperBase : MarshalByRefObject
    {
        private IntPtr _ptr = IntPtr.Zero;

        public void Attach(IntPtr ptr)
        {
            _ptr = ptr;
        }

        public bool Attached
        {
            get { return _ptr != IntPtr.Zero; }
        }

        public IntPtr GetPtr()
        {
            return _ptr;
        }

        /// <summary>The host's object behind the pointer, or null when it is of another kind.</summary>
        protected T HostObject<T>() where T : class
        {
            return (_ptr == IntPtr.Zero) ? null : GCHandle.FromIntPtr(_ptr).Target as T;
        }

        /// <summary>The fields of a host struct.</summary>
        protected IDictionary<string, object> Fields
        {
            get { return HostObject<IDictionary<string, object>>(); }
        }

        protected T GetField<T>(string name)
        {
            object value;
            return (Fields != null && Fields.TryGetValue(name, out value) && value is T) ? (T)value : default(T);
        }

        protected void SetField(string name, object value)
        {
            Fields[name] = value;
        }
    }

    public class CPAIApplicationTools : CPAIWrapperBase
    {
        public void WriteLog(string text, ATLogType type)
        {
            HostObject<IApplicationToolsHost>().WriteLog(text, type);
        }
    }

    public class CPAIAddIn : CPAIWrapperBase { }

    /// <summary>What an add-in tells the host about itself when it is initialized.</summary>
    public class CPAIInit : CPAIWrapperBase
    {
        public string Ident
        {
            get { return GetField<string>("Ident"); }
            set { SetField("Ident", value); }
        }

        public string Name
        {
            get { return GetField<string>("Name"); }
            set { SetField("Name", value); }
        }

        public string InfoText
        {
            get { return GetField<string>("InfoText"); }
            set { SetField("InfoText", value); }
        }

        public AddinType Type
        {
            get { return GetField<AddinType>("Type"); }
            set { SetField("Type", value); }
        }

        public int Style
        {
            get { return GetField<int>("Style"); }
            set { SetField("Style", value); }
        }

        public PassoloEvent Events
        {
            get { return GetField<PassoloEvent>("Events"); }
            set { SetField("Events", value); }
        }
    }

    public class CPAIResource : CPAIWrapperBase
    {
        public void SetProperty(string property, string value)
        {
            SetField(property, value);
        }

        public void SetProperty(string property, int value)
        {
            SetField(property, value);
        }

        public object GetProperty(string property)
        {
            return GetField<object>(property);
        }
    }

    public class CPAIToken : CPAIWrapperBase
    {
        public void SetProperty(string property, string value)
        {
            SetField(property, value);
        }

        public void SetProperty(string property, int value)
        {
            SetField(property, value);
        }

        public object GetProperty(string property, PropSelectionType selection)
        {
            return GetField<object>(property);
        }
    }

    public class CPAIExportTargetFile : CPAIWrapperBase
    {
        public string Path { get; set; }

        public ushort LangID { get; set; }
    }

    public class CPAICCInfo : CPAIWrapperBase { }
    public class CPAICEInfo : CPAIWrapperBase { }
    public class CPAICustomFile : CPAIWrapperBase { }
    public class CPAICustomParserData : CPAIWrapperBase { }
    public class CPAIExportOptions : CPAIWrapperBase { }
    public class CPAIExportTargetData : CPAIWrapperBase { }
    public class CPAIExtProject : CPAIWrapperBase { }
    public class CPAIFileOptions : CPAIWrapperBase { }
    public class CPAIGlossary : CPAIWrapperBase { }
    public class CPAIImport : CPAIWrapperBase { }
    public class CPAIOptimizeLayout : CPAIWrapperBase { }
    public class CPAIProject : CPAIWrapperBase { }
    public class CPAISpellCheckData : CPAIWrapperBase { }
    public class CPAISpellCheckResult : CPAIWrapperBase { }
    public class CPAIStringList : CPAIWrapperBase { }
    public class CPAITagging : CPAIWrapperBase { }
    public class CPAITokenCheck : CPAIWrapperBase { }
    public class CPAITokenSegments : CPAIWrapperBase { }
    public class CPAITokenSelection : CPAIWrapperBase { }
    public class CPAIToolInfo : CPAIWrapperBase { }
    public class CPAITransConnection : CPAIWrapperBase { }
    public class CPAITranslateData : CPAIWrapperBase { }
    public class CPAITranslations : CPAIWrapperBase { }
    public class CExpImpData : CPAIWrapperBase { }
}
