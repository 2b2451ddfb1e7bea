/*
 * WCF contracts for file streaming: StreamCacheEntry is a data contract describing a stored file,
 * and UploadStream is a message contract that carries name, replace flag and hash as headers with
 * the stream as body.
 */
using System.IO;
using System.ServiceModel;
using System.Runtime.Serialization;

namespace Garletor.Enterprise.Api.Services
{
    [DataContract(Namespace="http://schemas.vendor.example/2008/platform",
        Name="StreamCacheEntry")]
    public class StreamCacheEntry
    {
            /// <summary>
            /// Each member is optional, so a message that lacks one still deserializes and leaves
            /// the default value (null, false or 0).
            /// </summary>
            [DataMember(IsRequired=false)]
            public string LocalPath { get; set; }
            [DataMember(IsRequired=false)]
            public bool Exists { get; set; }
            [DataMember(IsRequired=false)]
            public string Md5Hash { get; set; }
            [DataMember(IsRequired = false)]
            public long Size { get; set; }
    }
    // http://msdn.microsoft.com/en-us/library/ms730231.aspx
    [MessageContract]
    public class UploadStream
    {
        [MessageHeader(Namespace = "http://www.vendor.example/ceaf/streaming", Name = "Name")]
        public string FileName { get; set; }

        [MessageHeader(Namespace = "http://www.vendor.example/ceaf/streaming", Name = "Replace")]
        public bool FileReplace { get; set; }

        [MessageHeader(Namespace = "http://www.vendor.example/ceaf/streaming", Name = "Hash")]
        public string Md5Hash { get; set; }

        /// <summary>
        /// WCF streaming allows only the Stream in the body, so any further field has to be added
        /// as a header.
        /// </summary>
        [MessageBodyMember(Namespace = "http://www.vendor.example/ceaf/streaming", Name = "Stream")]
        public Stream FileStream { get; set; }
    }
}
