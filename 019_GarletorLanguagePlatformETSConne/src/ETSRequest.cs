/*
 * Builds an HTTP GET URL for an ETS server query and returns the response body as text. Each
 * subclass only picks the fixed query text. Callers use Send, which runs SendRequest and then
 * BuildUri; BuildUri writes the stored user name and password into the parameter dictionary and
 * appends every entry to the URL. Send picks the text encoding from the response headers. A body
 * starting with "Error: " and network failures become FilteredExceptionMessage exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using BelroTec.Utilities.Logging;

namespace Garletor.LanguagePlatform.ETSConnector
{
	internal abstract class ETSRequest
	{
		protected ETSConnectionParameters _ConnectionSettings;

		/// <summary>
		/// Subclasses add entries in their constructors; Dictionary.Add throws if a key is added
		/// twice.
		/// </summary>
		protected Dictionary<string, string> _Parameters;

		private readonly string _Query = null;

		protected ETSRequest(ETSConnectionParameters connectionSettings, string query)
		{
			_ConnectionSettings = connectionSettings;
			_Parameters = new Dictionary<string, string>();
			_Query	= query;
		}

		public string BuildUri()
		{
			return BuildUri(true);
		}

		public string BuildUri(bool includePassword)
		{
			StringBuilder sbUrl = new StringBuilder(
				String.Format("http://{0}:{1}/?{2}", _ConnectionSettings.Host, _ConnectionSettings.Port, _Query));

			// Credentials are added to _Parameters itself. A second call on the same instance,
			// with includePassword true and a user name set, therefore throws on the duplicate
			// "username" key.
			AddUserCredentials(includePassword);

			if (_Parameters != null)
			{
				foreach (KeyValuePair<String, String> kvp in _Parameters)
				{
					sbUrl.Append("&");
					sbUrl.Append(kvp.Key);
					sbUrl.Append("=");
					sbUrl.Append(System.Web.HttpUtility.UrlEncode(kvp.Value));					
				}
			}

			return sbUrl.ToString();
		}

		protected void AddUserCredentials(bool includePassword)
		{
			// With includePassword false, no credentials are sent at all; a password without a
			// user name is dropped too.
			if (includePassword && !String.IsNullOrEmpty(_ConnectionSettings.UID))
			{
				_Parameters.Add("username", _ConnectionSettings.UID);
				if (!String.IsNullOrEmpty(_ConnectionSettings.PWD))
				{
					_Parameters.Add("password", _ConnectionSettings.PWD);
				}
			}
		}

		protected virtual HttpWebResponse SendRequest()
		{
			string url = BuildUri();
			Uri uri = new Uri(url);
			WebRequest request = WebRequest.Create(uri) as HttpWebRequest;
			if (request == null)
			{
				throw new Exception("Could not create http web request");
			}
			// Both the overall timeout and the stream read/write timeout are 10,000 ms. On failure
			// or an error status, GetResponse throws WebException, which Send translates.
			request.Timeout = 10000;
			if (request is HttpWebRequest)
			{
				(request as HttpWebRequest).ReadWriteTimeout = 10000;
			}
			// Sets credentials on the process-wide default proxy, so every later request through
			// that proxy is affected.
			if (WebRequest.DefaultWebProxy != null && WebRequest.DefaultWebProxy.Credentials == null)
			{
				WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultCredentials;
			}

			return request.GetResponse() as HttpWebResponse;
		}

		public string Send()
		{
			try
			{
				HttpWebResponse response = SendRequest();
				if (response == null)
				{
					return null;
				}

				// The encoding is chosen in this order: the Content-Encoding header read as an
				// encoding name, then the charset in Content-Type, then windows-1252.
				Encoding encoding = null;
				if (response.ContentEncoding != null && response.ContentEncoding.Length > 0)
				{
					encoding = Encoding.GetEncoding(response.ContentEncoding);
				}
			
				if (encoding == null && response.ContentType != null && response.ContentType.Length > 0)
				{
					// Parse the content-type response header field that is formatted as 
					// follows: content-type: text/html; charset=UTF-8
					Dictionary<string, string> dict = new Dictionary<string, string>();
					// Example: "text/html; charset=UTF-8" yields "text/html", stored as
					// contentType, and "charset=UTF-8", stored under "charset". The lookup is
					// case-sensitive, so "Charset=" is not found.
					string[] properties = response.ContentType.Split( new char[] { ';' });
					foreach (string property in properties)
					{
						string[] kvp = property.Split(new char[] { '=' });
						if (kvp.Length == 2)
						{
							dict.Add(kvp[0].Trim(), kvp[1].Trim());
						}
						else if (kvp.Length == 1)
						{
							dict["contentType"] = kvp[0].Trim();
						}
					}

					string charset;
					dict.TryGetValue("charset", out charset);

					if (charset != null)
					{
						encoding = System.Text.Encoding.GetEncoding(charset);
					}
				}

				if (encoding == null)
				{
					encoding = Encoding.GetEncoding("windows-1252");
				}

				// Read in data
				string responseString = null;
				// With BOM detection on, a byte order mark in the body overrides the encoding
				// chosen above.
				using (StreamReader responseReader = new StreamReader(response.GetResponseStream(), encoding, true))
				{
					responseString = responseReader.ReadToEnd();
					responseReader.Close();
				}
			
				response.Close();

				// Look for detectable errors in the result
				if (!String.IsNullOrEmpty(responseString) && responseString.StartsWith("Error: ", StringComparison.Ordinal))
				{
					// 7 is the length of "Error: ". An error mentioning username or password is
					// reported as a logon error; any other error is reported with the server text
					// quoted.
					string error = responseString.Substring(7);
					if (error.IndexOf("username") != -1 ||
						error.IndexOf("password") != -1)
					{
						throw new FilteredExceptionMessage(StringResources.ETSLogonError);
					}
					throw new FilteredExceptionMessage(StringResources.ETSProtocolError + '\n' + '"' + error + '"');
				}

				return responseString;
			}
			catch (WebException e)
			{
				// A timeout gets its own message. Any other WebException status becomes a general
				// connection error, and the original exception is passed along.
				if (e.Status ==  WebExceptionStatus.Timeout)
				{
					throw new FilteredExceptionMessage(StringResources.ETSConnectionTimeoutError, e);
				}
				throw new FilteredExceptionMessage(StringResources.ETSConnectionError, e);
			}
			catch (Exception)
			{
				throw;
			}
		}
	}

	internal class ETSRequestIsAlive : ETSRequest
	{
		public ETSRequestIsAlive(ETSConnectionParameters cp) : base(cp, "query=rualive")
		{ }
	}

	internal class ETSRequestGetFormatAbbreviations : ETSRequest
	{
		public ETSRequestGetFormatAbbreviations(ETSConnectionParameters cp) : base(cp, "query=formats")
		{ }
	}

	internal class ETSRequestGetDictionaries : ETSRequest
	{
		public ETSRequestGetDictionaries(ETSConnectionParameters cp) : base(cp, "query=dictionaries")
		{ }
	}

	internal class ETSRequestGetSequences : ETSRequest
	{
		public ETSRequestGetSequences(ETSConnectionParameters cp) : base(cp, "query=sequences")
		{ }
	}

	internal class ETSRequestGetFormatDescriptions : ETSRequest
	{
		public ETSRequestGetFormatDescriptions(ETSConnectionParameters cp) : base(cp, "query=formatdescriptions")
		{ }
	}

	internal class ETSRequestGetLanguageDirections : ETSRequest
	{
		public ETSRequestGetLanguageDirections(ETSConnectionParameters cp) : base(cp, "query=languages")
		{ }
	}

	internal class ETSRequestGetIsoLanguageDirections : ETSRequest
	{
		public ETSRequestGetIsoLanguageDirections(ETSConnectionParameters cp) : base(cp, "query=isolanguages")
		{ }
	}

	internal class ETSRequestGetProjects : ETSRequest
	{
		public ETSRequestGetProjects(ETSConnectionParameters cp) : base(cp, "query=projects")
		{ }
	}

	internal class ETSRequestGetShortLanguageDirections : ETSRequest
	{
		public ETSRequestGetShortLanguageDirections(ETSConnectionParameters cp) : base(cp, "query=shortlanguages")
		{ }
	}

	internal class ETSRequestGetVersion : ETSRequest
	{
		public ETSRequestGetVersion(ETSConnectionParameters cp) : base(cp, "query=version")
		{ }
	}
}
