/*
 * Sends an ETS query as an HTTP POST, with the inherited parameters encoded as a
 * multipart/form-data body. SendRequest puts the query in the URL, sets timeouts, content type and
 * credentials, builds the whole body in memory, then copies it to the request stream before
 * reading the response.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Garletor.LanguagePlatform.ETSConnector
{
	internal abstract class ETSPostRequest : ETSRequest
	{
		/// <summary>
		/// SendRequest uses this as the URL query, while the parameters go in the body.
		/// </summary>
		private readonly string _PostQuery;

		protected ETSPostRequest(ETSConnectionParameters connectionSettings, string query)
			: base(connectionSettings, query)
		{
			_PostQuery = query;
		}

		protected override HttpWebResponse SendRequest()
		{
			UriBuilder uriBuilder = new UriBuilder("http", this._ConnectionSettings.Host, this._ConnectionSettings.Port);
			uriBuilder.Query = _PostQuery;
			// The random number makes the boundary unlikely to appear inside part data. It
			// separates each part and, followed by "--", ends the body.
			string boundary = string.Format("ETSConnector{0}", new Random().Next());

			HttpWebRequest request = WebRequest.Create(uriBuilder.Uri) as HttpWebRequest;
			if (request == null)
			{
				throw new Exception("Could not create http web request");
			}

			// Setup the web request
			request.Timeout = 10000; // 10 sec
			request.ReadWriteTimeout = 10000;
			request.UserAgent = "Garletor.LanguagePlatform.ETSConnector";
			request.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
			request.Method = "POST";
			// Fills in credentials only when a default proxy exists and has none, so credentials
			// set elsewhere are kept; the change is process-wide.
			if (WebRequest.DefaultWebProxy != null && WebRequest.DefaultWebProxy.Credentials == null)
			{
				WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultCredentials;
			}

			AddUserCredentials(true);

			// Now send request
			byte[] buffer;
			using (Stream postDataStream = new MemoryStream())
			{
				// Do the POST part of the query
				foreach (string postDataName in this._Parameters.Keys)
				{
					buffer = Encoding.UTF8.GetBytes(string.Format("\r\n--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n", boundary, postDataName));
					postDataStream.Write(buffer, 0, buffer.Length);

					object postDataItem = this._Parameters[postDataName];

					// Stream values are copied in 8192-byte chunks and then closed, so they can be
					// sent only once. Other values are written as UTF-8 text from ToString.
					if (postDataItem is Stream)
					{
						Stream tempStream = (Stream)postDataItem;

						buffer = new byte[8192];
						int bytesRead = tempStream.Read(buffer, 0, 8192);
						while (bytesRead > 0)
						{
							postDataStream.Write(buffer, 0, bytesRead);
							bytesRead = tempStream.Read(buffer, 0, 8192);
						}

						tempStream.Close();
					}
					else
					{
						buffer = Encoding.UTF8.GetBytes(postDataItem.ToString());
						postDataStream.Write(buffer, 0, buffer.Length);
					}
				}

				// End the post data
				buffer = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--");
				postDataStream.Write(buffer, 0, buffer.Length);
				// Rewinding is required because the copy loop below reads from the current
				// position; left at the end, it would send no body.
				postDataStream.Position = 0;


				// Setup the post data for the web request
				request.ContentLength = postDataStream.Length;

				using (Stream stream = request.GetRequestStream())
				{
					buffer = new byte[8192];
					int bytesRead = postDataStream.Read(buffer, 0, 8192);
					while (bytesRead > 0)
					{
						stream.Write(buffer, 0, bytesRead);
						bytesRead = postDataStream.Read(buffer, 0, 8192);
					}
				}

				return request.GetResponse() as HttpWebResponse;
			}
		}
	}
}
