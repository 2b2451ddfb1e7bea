/*
 * File access built on IStreamService: open, download as bytes or string, upload, query, delete
 * and MD5-hash files by name or path.
 */
namespace Garletor.Enterprise.Api.Providers
{
    using Garletor.Enterprise.Api.Services;
    using System;
    using System.IO;

    public interface IStreamProvider : IProviderBase<IStreamService>, IDisposable
    {
        void Delete(string remoteFileName);

        string ComputeMd5Hash(string sourcePath);
        
        string ComputeMd5Hash(Stream sourceStream);

        byte[] DownloadFileBytes(string pathToFile);

        byte[] DownloadFileBytes(string pathToFile, FileShare fileShare, FileOptions options);

        /// <summary>
        /// The FileShare, FileOptions and bufferSize parameters mirror the AdvancedFile and
        /// AdvancedFileBuffered service operations.
        /// </summary>
        byte[] DownloadFileBytes(string pathToFile, FileShare fileShare, int bufferSize, FileOptions options);

        string DownloadFile(string pathToFile);

        Stream OpenStream(string remoteFileName);

        Stream OpenStream(string remoteFileName, FileShare fileShare, FileOptions options);

        Stream OpenStream(string remoteFileName, FileShare fileShare, int bufferSize, FileOptions options);

        /// <summary>
        /// IStreamService.QueryStream returns a Stream, but this method returns a StreamCacheEntry.
        /// </summary>
        StreamCacheEntry QueryStream(string remoteFileName);

        /// <summary>
        /// Uploads return a string, while the service's UploadStream returns nothing. The replace
        /// overloads add a Boolean, and the path overloads take a path string in place of a stream.
        /// </summary>
        string UploadStream(Stream sourceStream, string remoteFileName);

        string UploadStream(Stream sourceStream, string remoteFileName, Boolean replace);

        string UploadStream(string sourcePath, string remoteFileName);

        string UploadStream(string sourcePath, string remoteFileName, Boolean replace);
    }
}
