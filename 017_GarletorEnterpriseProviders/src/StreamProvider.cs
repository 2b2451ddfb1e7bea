using System;
using System.Collections.Generic;
// ReSharper disable RedundantUsingDirective
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using BelroTec.Security;
using Garletor.Enterprise.Api.Providers;
using Garletor.Enterprise.Api.Services;

namespace Garletor.Enterprise.Providers
{
	/// <summary>
	/// Stream Service Client for working with streams exposed on the network via Stream Service
	/// </summary>
	public class StreamProvider : ProviderBase<IStreamService>, IStreamProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StreamProvider"/> class.
		/// </summary>
		public StreamProvider()
		{
		}

		/// <summary>
		/// Opens a file stream without setting attributes or using delete on dispose.
		/// </summary>
		/// <param name="remoteFileName">Network file path which you want the proxied Stream.</param>
		/// <returns>A Stream with full rights to the file stream from another computer on the network.</returns>
		public Stream OpenStream(string remoteFileName)
		{
			return this.Proxy.OpenStream(remoteFileName);
		}

		/// <summary>
		/// Opens a file stream without setting attributes or using delete on dispose.
		/// </summary>
		/// <param name="remoteFileName">Network file path which you want the proxied Stream.</param>
		/// <param name="fileShare">The FileShare which will be used on the network file</param>
		/// <param name="options">FileOptions used when opening the file on the remote machine</param>
		/// <returns>A Stream with full rights to the file stream from another computer on the network.</returns>
		public Stream OpenStream(string remoteFileName, FileShare fileShare, FileOptions options)
		{
			// An empty name is rejected with ArgumentNullException too, matching the other
			// argument checks in this class.
			if (string.IsNullOrEmpty(remoteFileName))
			{
				throw new ArgumentNullException("remoteFileName");
			}
			return this.Proxy.OpenStream(remoteFileName, fileShare, options);
		}

		/// <summary>
		/// Opens a file stream without setting attributes or using delete on dispose.
		/// </summary>
		/// <param name="remoteFileName">Network file path which you want the proxied Stream.</param>
		/// <param name="fileShare">The FileShare which will be used on the network file</param>
		/// <param name="bufferSize">Level of buffering applied to the underlying stream being queried</param>
		/// <param name="options">FileOptions used when opening the file on the remote machine</param>
		/// <returns>A Stream with full rights to the file stream from another computer on the network.</returns>
		public Stream OpenStream(string remoteFileName, FileShare fileShare, int bufferSize, FileOptions options)
		{
			if (string.IsNullOrEmpty(remoteFileName))
			{
				throw new ArgumentNullException("remoteFileName");
			}
			return this.Proxy.OpenStream(remoteFileName, fileShare, bufferSize, options);
		}

		/// <summary>
		/// Downloads the Stream to a byte[].
		/// </summary>
		/// <param name="pathToFile">Network file path which you want to download.</param>
		/// <returns>The byte[].</returns>
		public byte[] DownloadFileBytes(string pathToFile)
		{
			if (string.IsNullOrEmpty(pathToFile))
			{
				throw new ArgumentNullException("pathToFile");
			}

			// The stream is disposed once read, closing the remote handle even if reading throws.
			using (var s = this.OpenStream(pathToFile))
			{
				return _readBytes(s);
			}
		}

		/// <summary>
		/// Downloads the Stream to a byte[].
		/// </summary>
		/// <param name="pathToFile">Network file path which you want to download.</param>
		/// <param name="fileShare">The FileShare which will be used on the network file</param>
		/// <param name="options">FileOptions used when opening the file on the remote machine</param>
		/// <returns>The byte[].</returns>
		public byte[] DownloadFileBytes(string pathToFile, FileShare fileShare, FileOptions options)
		{
			if (string.IsNullOrEmpty(pathToFile))
			{
				throw new ArgumentNullException("pathToFile");
			}

			using (var s = this.OpenStream(pathToFile, fileShare, options))
			{
			  return _readBytes(s);
			}
		}

		/// <summary>
		/// Downloads the Stream to a byte[].
		/// </summary>
		/// <param name="pathToFile">Network file path which you want to download.</param>
		/// <param name="fileShare">The FileShare which will be used on the network file</param>
		/// <param name="bufferSize">Level of buffering applied to the underlying stream being queried</param>
		/// <param name="options">FileOptions used when opening the file on the remote machine</param>
		/// <returns>The byte[].</returns>
		public byte[] DownloadFileBytes(string pathToFile, FileShare fileShare, int bufferSize, FileOptions options)
		{
			if (string.IsNullOrEmpty(pathToFile))
			{
				throw new ArgumentNullException("pathToFile");
			}

			using (var s = this.OpenStream(pathToFile, fileShare, bufferSize, options))
			{
				return _readBytes(s);
			}
		}

		/// <summary>
		/// Reads until Read returns 0, so the stream need not support Length or Seek; an empty
		/// stream yields an empty array.
		/// </summary>
		private static byte[] _readBytes(Stream stream)
		{
			const int bufferSize = 16000;

			var buffer = new byte[bufferSize];
			var bytesReturned = 0;

			var tempBytes = new List<byte>();
			while ((bytesReturned = stream.Read(buffer, 0, bufferSize)) > 0)
			{
				// A short read fills only part of the buffer, so only the first bytesReturned
				// bytes are kept; for example a 40000-byte file reads as 16000, 16000 and 8000.
				if (bytesReturned < bufferSize)
				{
					var trimmedBytes = new byte[bytesReturned];
					// ReSharper disable once BlockCopyCanBeUsed
					Buffer.BlockCopy(buffer, 0, trimmedBytes, 0, bytesReturned);
				  tempBytes.AddRange(trimmedBytes);
				}
				else
				{
					// A full read copies the whole buffer, which is exactly bytesReturned bytes.
					tempBytes.AddRange(buffer);
				}
			}

			return tempBytes.ToArray();
		}

		/// <summary>
		/// Downloads the Stream to a local temporary file.  Be sure to remember to Delete this file somewhere in the future when finished with the method caller.
		/// A temporary file copy of the specified remote file.  The caller is responsible for deleting the file when finished.
		/// </summary>
		/// <param name="pathToFile">Network file path which you want to download.</param>
		/// <returns>The local file path of the temporary file.  This will be the same file name as the pathToFile but in the temp directory</returns>
		public string DownloadFile(string pathToFile)
		{
			if (string.IsNullOrEmpty(pathToFile))
			{
				throw new ArgumentNullException("pathToFile");
			}

			// extract just the filename
			var fileName = Path.GetFileName(pathToFile);

			// create our local download path in the temp folder
			var downloadPath = StreamProvider.GetTempDownloadPath(fileName);

			// get the stream, write it to local file
			using (var fileStream = this.OpenStream(pathToFile))
			{
				// The whole file is buffered in memory before it is written, so peak memory
				// matches the file size.
				_writeStreamToDisk(fileStream, downloadPath);
				fileStream.Close();
			}

			return downloadPath;
		}

		/// <summary>
		/// File.WriteAllBytes overwrites an existing file and throws if the GARLETOR folder does
		/// not exist.
		/// </summary>
		private static void _writeStreamToDisk(Stream stream, string downloadPath)
		{
			var bytes = _readBytes(stream);
			File.WriteAllBytes(downloadPath, bytes);
		}

		/// <summary>
		/// Gets a temp download path for downloading a file from the Provider
		/// </summary>
		/// <param name="tempFileName">Temp filename to create in Enterprise download cache</param>
		/// <returns>A local temporary file path with filename.</returns>
		public static string GetTempDownloadPath(string tempFileName)
		{
			// Yields "<CommonApplicationData>\GARLETOR\<name>"; the name is used as given, without
			// checking for path separators.
			return string.Format(CultureInfo.InvariantCulture, @"{0}\GARLETOR\{1}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), tempFileName);
		}

		/// <summary>
		/// Queries for the network file using the remote file path.
		/// </summary>
		/// <param name="remoteFileName">Network file path of the file which you want to query</param>
		/// <returns>The cache entry describing the network file</returns>
		public StreamCacheEntry QueryStream(string remoteFileName)
		{
			if (string.IsNullOrEmpty(remoteFileName))
			{
				throw new ArgumentNullException("remoteFileName");
			}

			// The service returns the entry as a serialized data contract stream, which is
			// deserialized and then disposed here.
			return this.ReadDataContractStream<StreamCacheEntry>(this.Proxy.QueryStream(remoteFileName));
		}

		/// <summary>
		/// Uploads the file sourcePath to a network share.  The remoteFilename, includes the share that the file will be copied to.
		/// </summary>
		/// <param name="sourceStream">Stream on the disk where the file exists</param>
		/// <param name="remoteFileName">Network file path on the share which you want to copy the file to</param>
		/// <returns>The network file share path of the file on the network</returns>
		/// <exception cref="ArgumentNullException">if any of the arguments are null</exception>
		public string UploadStream(Stream sourceStream, string remoteFileName)
		{
			return UploadStream(sourceStream, remoteFileName, false);
		}

		/// <summary>
		/// Uploads the file sourcePath to a network share.  The remoteFilename, includes the share that the file will be copied to.
		/// </summary>
		/// <param name="sourcePath">Path on the disk where the file exists</param>
		/// <param name="remoteFileName">Network file path on the share which you want to copy the file to</param>
		/// <returns>The network file share path of the file on the network</returns>
		/// <exception cref="FileNotFoundException"> if file does not exist at sourcePath</exception>
		/// <exception cref="ArgumentNullException">if any of the arguments are null</exception>
		public string UploadStream(string sourcePath, string remoteFileName)
		{
			return this.UploadStream(sourcePath, remoteFileName, false);
		}

		/// <summary>
		/// Uploads the file sourcePath to a network share.  The remoteFilename, includes the share that the file will be copied to.
		/// </summary>
		/// <param name="sourcePath">Path on the disk where the file exists</param>
		/// <param name="remoteFileName">Network file path on the share which you want to copy the file to</param>
		/// <param name="replace">if true, will overwrite existing remote file</param>
		/// <returns>The network file share path of the file on the network</returns>
		/// <exception cref="FileNotFoundException"> if file does not exist at sourcePath</exception>
		/// <exception cref="ArgumentNullException">if any of the arguments are null</exception>
		public string UploadStream(string sourcePath, string remoteFileName, bool replace)
		{
			if (string.IsNullOrEmpty(sourcePath))
			{
				throw new ArgumentNullException("sourcePath");
			}

			if (!File.Exists(sourcePath))
			{
				throw new FileNotFoundException(sourcePath);
			}

			// The local file is opened read-only and disposed after the upload whether or not it
			// succeeds.
			using (var fileStream = File.OpenRead(sourcePath))
			{
				var filePath = UploadStream(fileStream, remoteFileName, replace);
				fileStream.Close();
				return filePath;
			}
		}

		/// <summary>
		/// Uploads the file sourcePath to a network share.  The remoteFilename, includes the share that the file will be copied to.
		/// </summary>
		/// <param name="sourceStream">Stream on the disk where the file exists</param>
		/// <param name="remoteFileName">Network file path on the share which you want to copy the file to</param>
		/// <param name="replace">if true, will overwrite existing remote file</param>
		/// <returns>The network file share path of the file on the network</returns>
		/// <exception cref="ArgumentNullException">if any of the arguments are null</exception>
		public string UploadStream(Stream sourceStream, string remoteFileName, bool replace)
		{
			if (sourceStream == null)
			{
				throw new ArgumentNullException("sourceStream");
			}

			if (string.IsNullOrEmpty(remoteFileName))
			{
				throw new ArgumentNullException("remoteFileName");
			}

			// The hash is computed before the stream is sent, so the stream must still be readable
			// from the start after hashing; this method does not rewind it.
			this.Proxy.UploadStream(new UploadStream {
				FileName = remoteFileName, 
				FileReplace = replace, 
				Md5Hash = HashUtil.ComputeMD5Hash(sourceStream), 
				FileStream = sourceStream
			});

			// A second round trip asks the service where it stored the file, since the upload
			// itself returns nothing.
			var streamCacheEntry = this.QueryStream(remoteFileName);

			return streamCacheEntry.LocalPath;
		}

		/// <summary>
		/// Deletes a remote file on the machine that this proxy is mapped to, ONLY accepted the filename and not the path (i.e., Auth.dll not c:\windows\auth.dll)
		/// </summary>
		/// <param name="remoteFileName">The relative (to network share) filename of the file to Delete</param>
		public void Delete(string remoteFileName)
		{
			if (string.IsNullOrEmpty(remoteFileName))
			{
				throw new ArgumentNullException("remoteFileName");
			}

			this.Proxy.Delete(remoteFileName);
		}

		/// <summary>
		/// Computes an MD5 hash on the contents of the specified file
		/// </summary>
		/// <param name="sourcePath">path to the file</param>
		/// <returns>the MD5 hash for the specified file</returns>
		public string ComputeMd5Hash(string sourcePath)
		{
			return HashUtil.ComputeMD5Hash(sourcePath);
		}

		/// <summary>
		/// Computes an MD5 hash on the contents of the specified stream
		/// </summary>
		/// <param name="sourceStream">The stream from which to compute the MD5 hash</param>
		/// <returns>The hash for the specified stream</returns>
		public string ComputeMd5Hash(Stream sourceStream)
		{
			return HashUtil.ComputeMD5Hash(sourceStream);
		}

		private T ReadDataContractStream<T>(Stream dataContractStream)
		{
			if (dataContractStream == null)
			{
				throw new ArgumentNullException("dataContractStream");
			}

			// The using block takes ownership of the stream passed in and disposes it after
			// deserialization.
			using (var wrapperStream = dataContractStream)
			{
				var ser = new DataContractSerializer(typeof(T));
		    return (T)ser.ReadObject(wrapperStream);
			}
		}
	}
}
