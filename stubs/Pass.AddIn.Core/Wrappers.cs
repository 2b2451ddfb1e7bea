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

        /// <summary>A wrapper attached to a pointer the host returned; null for a null pointer.</summary>
        protected static T Wrap<T>(IntPtr ptr) where T : CPAIWrapperBase, new()
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }
            T wrapper = new T();
            wrapper.Attach(ptr);
            return wrapper;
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

    public partial class CPAIApplicationTools : CPAIWrapperBase
    {
        public void WriteLog(string text, ATLogType type)
        {
            HostObject<IApplicationToolsHost>().WriteLog(text, type);
        }
    }

    public partial class CPAIAddIn : CPAIWrapperBase { }

    /// <summary>What an add-in tells the host about itself when it is initialized.</summary>
    public partial class CPAIInit : CPAIWrapperBase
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

    public partial class CPAIResource : CPAIWrapperBase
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

    public partial class CPAIToken : CPAIWrapperBase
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

    public partial class CPAIExportTargetFile : CPAIWrapperBase
    {
        public string Path { get; set; }

        public ushort LangID { get; set; }
    }

    public partial class CPAICCInfo : CPAIWrapperBase { }
    public partial class CPAICEInfo : CPAIWrapperBase { }
    public partial class CPAICustomParserData : CPAIWrapperBase { }
    public partial class CPAIExportOptions : CPAIWrapperBase { }
    public partial class CPAIExportTargetData : CPAIWrapperBase { }
    public partial class CPAIExtProject : CPAIWrapperBase { }
    public partial class CPAIGlossary : CPAIWrapperBase { }
    public partial class CPAIImport : CPAIWrapperBase { }
    public partial class CPAIOptimizeLayout : CPAIWrapperBase { }
    public partial class CPAIProject : CPAIWrapperBase { }
    public partial class CPAISpellCheckData : CPAIWrapperBase { }
    public partial class CPAISpellCheckResult : CPAIWrapperBase { }
    public partial class CPAIStringList : CPAIWrapperBase { }
    public partial class CPAITagging : CPAIWrapperBase { }
    public partial class CPAITokenCheck : CPAIWrapperBase { }
    public partial class CPAITokenSegments : CPAIWrapperBase { }
    public partial class CPAITokenSelection : CPAIWrapperBase { }
    public partial class CPAIToolInfo : CPAIWrapperBase { }
    public partial class CPAITransConnection : CPAIWrapperBase { }
    public partial class CPAITranslateData : CPAIWrapperBase { }
    public partial class CPAITranslations : CPAIWrapperBase { }
    public partial class CExpImpData : CPAIWrapperBase { }
}
