/*
 * WCF contract for file streams: open, query, upload and delete by remote file name.
 */
namespace Garletor.Enterprise.Api.Services
{
    using System.IO;
    using System.Net.Security;
    using System.ServiceModel;

    [ServiceContract(Name = "IStreamService", Namespace = "http://www.platform.example/streaming", ProtectionLevel = ProtectionLevel.None)]
    public interface IStreamService
    {
        /// <summary>
        /// WCF requires unique operation names, so the three OpenStream overloads are published
        /// under distinct Name values.
        /// </summary>
        [OperationContract(Name = "BasicFile")]        
        Stream OpenStream(string remoteFileName);

        [OperationContract(Name = "AdvancedFile")]
        Stream OpenStream(string remoteFileName, FileShare fileShare, FileOptions options);

        [OperationContract(Name = "AdvancedFileBuffered")]
        Stream OpenStream(string remoteFileName, FileShare fileShare, int bufferSize, FileOptions options);

        /// <summary>
        /// The upload arrives as a single UploadStream argument, unlike
        /// IStreamProvider.UploadStream, which takes a stream and a name and returns a string.
        /// </summary>
        [OperationContract]
        void UploadStream(UploadStream upload);

        [OperationContract]
        Stream QueryStream(string remoteFileName);

        [OperationContract]
        void Delete(string remoteFileName);
    }
}
