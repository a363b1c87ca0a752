// Stand-in for UnityEngine.WWW and WWWForm: real HTTP (System.Net.Http) in the background.
// UNITY_HOSTS ("host=ip:port" or "host:port=ip:port", comma/semicolon separated) maps URL hosts to this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		List<string> fieldNames = new List<string>();
		List<byte[]> formData = new List<byte[]>();
		List<string> fileNames = new List<string>();
		List<string> types = new List<string>();
		string boundary;
		bool containsFiles;

		public WWWForm()
		{
			const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			char[] b = new char[40];
			for (int i = 0; i < b.Length; i++) b[i] = chars[Random.Range(0, chars.Length)];
			boundary = new string(b);
		}

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

		public void AddField(string fieldName, string value, Encoding e)
		{
			fieldNames.Add(fieldName);
			fileNames.Add(null);
			formData.Add(e.GetBytes(value ?? ""));
			types.Add("text/plain; charset=\"" + e.WebName + "\"");
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			containsFiles = true;
			fieldNames.Add(fieldName);
			fileNames.Add(fileName ?? fieldName + ".dat");
			formData.Add(contents ?? new byte[0]);
			types.Add(mimeType ?? "application/octet-stream");
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = containsFiles ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream ms = new MemoryStream();
				if (containsFiles)
				{
					for (int i = 0; i < formData.Count; i++)
					{
						string head = "--" + boundary + "\r\nContent-Type: " + types[i] + "\r\nContent-disposition: form-data; name=\"" + fieldNames[i] + "\"";
						if (fileNames[i] != null) head += "; filename=\"" + fileNames[i] + "\"";
						head += "\r\n\r\n";
						Put(ms, head);
						ms.Write(formData[i], 0, formData[i].Length);
						Put(ms, "\r\n");
					}
					Put(ms, "--" + boundary + "--\r\n");
				}
				else
				{
					for (int i = 0; i < formData.Count; i++)
					{
						if (i > 0) Put(ms, "&");
						Put(ms, WWW.EscapeURL(fieldNames[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(formData[i])));
					}
				}
				return ms.ToArray();
			}
		}

		static void Put(MemoryStream ms, string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			ms.Write(b, 0, b.Length);
		}
	}

	public sealed class WWW : YieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };

		string m_Url;
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		CancellationTokenSource m_Cancel = new CancellationTokenSource();

		public WWW(string url) { Start(url, null, null); }

		public WWW(string url, WWWForm form) { Start(url, form.data, form.headers); }

		public WWW(string url, byte[] postData) { Start(url, postData, null); }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) { Start(url, postData, headers); }

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Jumps from 0 to 1 when the request ends; Unity's WWW reports fractional progress during
		/// the transfer.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public float uploadProgress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public Dictionary<string, string> responseHeaders { get { return m_Done ? m_ResponseHeaders : new Dictionary<string, string>(); } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		protected internal override bool keepWaiting { get { return !m_Done; } }

		public void Dispose()
		{
			if (!m_Done) m_Cancel.Cancel();
		}

		void Start(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			HttpRequestMessage req;
			try
			{
				// Unlike Unity's WWW, the host first goes through MapHost, which can rewrite it or
				// refuse the request.
				Uri target = MapHost(new Uri(url));
				req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
				if (postData != null)
				{
					ByteArrayContent content = new ByteArrayContent(postData);
					string type = "application/x-www-form-urlencoded";
					if (headers != null && headers.ContainsKey("Content-Type")) type = headers["Content-Type"];
					content.Headers.TryAddWithoutValidation("Content-Type", type);
					req.Content = content;
				}
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
						if (h.Key != "Content-Type") req.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			catch (Exception e)
			{
				m_Error = e.Message;
				m_Done = true;
				return;
			}
			Task.Run(async delegate
			{
				try
				{
					using (HttpResponseMessage resp = await s_Client.SendAsync(req, m_Cancel.Token))
					{
						m_Bytes = await resp.Content.ReadAsByteArrayAsync();
						Dictionary<string, string> rh = new Dictionary<string, string>();
						rh["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
						m_ResponseHeaders = rh;
						if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				catch (OperationCanceledException)
				{
					m_Error = m_Cancel.IsCancellationRequested ? "Aborted" : "Timed out";
				}
				catch (Exception e)
				{
					Exception inner = e;
					while (inner.InnerException != null) inner = inner.InnerException;
					m_Error = inner.Message;
				}
				finally
				{
					m_Done = true;
				}
			});
		}

		// UNITY_HOSTS: host[:port]=ip[:port] entries; an entry naming a port only matches that port; when it is set,
		// a host that it doesn't map (and isn't this machine) is not requested.
		internal static Uri MapHost(Uri uri)
		{
			string setting = Environment.GetEnvironmentVariable("UNITY_HOSTS");
			if (string.IsNullOrEmpty(setting)) return uri;
			string match = null;
			foreach (string raw in setting.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string entry = raw.Trim();
				int eq = entry.IndexOf('=');
				if (eq <= 0) continue;
				string from = entry.Substring(0, eq).Trim(), to = entry.Substring(eq + 1).Trim();
				int colon = from.LastIndexOf(':');
				if (colon > 0)
				{
					int port;
					if (string.Equals(from.Substring(0, colon), uri.Host, StringComparison.OrdinalIgnoreCase)
						&& int.TryParse(from.Substring(colon + 1), out port) && port == uri.Port)
					{
						match = to;
						break;
					}
				}
				else if (match == null && string.Equals(from, uri.Host, StringComparison.OrdinalIgnoreCase)) match = to;
			}
			if (match == null)
			{
				// with the setting given, nothing but this machine is called
				if (uri.IsLoopback) return uri;
				throw new InvalidOperationException("the host " + uri.Host + " is not mapped by UNITY_HOSTS");
			}
			UriBuilder b = new UriBuilder(uri);
			int c = match.LastIndexOf(':');
			int newPort;
			if (c > 0 && int.TryParse(match.Substring(c + 1), out newPort))
			{
				b.Host = match.Substring(0, c);
				b.Port = newPort;
			}
			else b.Host = match;
			return b.Uri;
		}

		// Unity's URL encoding: RFC 3986 unreserved characters kept, space as '+', the rest %XX (UTF-8).
		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(((int)b).ToString("x2"));
			}
			return sb.ToString();
		}

		public static string UnEscapeURL(string s)
		{
			if (s == null) return null;
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}
	}
}
