// Stand-in for the game's HTTP services: the self-service directory (cmd=1000), the voice store and the bulletin/help pages,
// a minimal HTTP/1.1 server on 127.0.0.1 (any Host header is accepted, as the hosts the client names are mapped here).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace GameServer
{
	public class HttpServer
	{
		public int Port;
		Server server;
		TcpListener listener;
		Dictionary<string, string> tickets = new Dictionary<string, string>();	// b -> "m:h:user"
		List<byte[]> voices = new List<byte[]>();
		string secret = Guid.NewGuid().ToString("N");

		public HttpServer(Server server)
		{
			this.server = server;
		}

		// Listens on 127.0.0.1:port (0: a free port, then in Port).
		public void Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Thread t = new Thread(Accept);
			t.IsBackground = true;
			t.Start();
		}

		public void Stop()
		{
			if(listener != null)
				listener.Stop();
		}

		public string Url(string path)
		{
			return "http://127.0.0.1:" + Port + "/" + path;
		}

		// True if the directory gave this ticket (b, m, h) to this account.
		public bool CheckTicket(string b, long m, string h, string user)
		{
			lock(tickets) {
				string t;
				return tickets.TryGetValue(b, out t) && t == m + ":" + h + ":" + user;
			}
		}

		void Accept()
		{
			try {
				while(true) {
					TcpClient client = listener.AcceptTcpClient();
					Thread t = new Thread(() => Serve(client));
					t.IsBackground = true;
					t.Start();
				}
			} catch(Exception) {
				// the listener stopped
			}
		}

		void Serve(TcpClient client)
		{
			using(client) {
				try {
					NetworkStream stream = client.GetStream();
					string method, path;
					Dictionary<string, string> headers;
					byte[] body = Read(stream, out method, out path, out headers);
					if(body == null)
						return;
					int status = 200;
					string type = "text/plain; charset=utf-8";
					byte[] answer = Route(method, path, headers, body, ref status, ref type);
					Console.WriteLine("[http] " + method + " " + path + " -> " + status);
					string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: " + type
						+ "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n";
					byte[] h = Encoding.ASCII.GetBytes(head);
					stream.Write(h, 0, h.Length);
					stream.Write(answer, 0, answer.Length);
				} catch(Exception e) {
					Console.WriteLine("[http] " + e.Message);
				}
			}
		}

		// Reads one request: its line, headers and body (by Content-Length or chunked).
		static byte[] Read(Stream s, out string method, out string path, out Dictionary<string, string> headers)
		{
			headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			string[] first = ReadLine(s).Split(' ');
			method = first[0];
			path = first.Length > 1 ? first[1] : "/";
			string line;
			while((line = ReadLine(s)).Length > 0) {
				int colon = line.IndexOf(':');
				if(colon > 0)
					headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
			}
			MemoryStream body = new MemoryStream();
			string v;
			if(headers.TryGetValue("Transfer-Encoding", out v) && v.ToLowerInvariant().Contains("chunked")) {
				int size;
				while((size = Convert.ToInt32(ReadLine(s).Split(';')[0].Trim(), 16)) > 0) {
					Copy(s, body, size);
					ReadLine(s);
				}
				while(ReadLine(s).Length > 0) {
				}
			} else if(headers.TryGetValue("Content-Length", out v))
				Copy(s, body, int.Parse(v));
			return body.ToArray();
		}

		static string ReadLine(Stream s)
		{
			StringBuilder sb = new StringBuilder();
			int b;
			while((b = s.ReadByte()) >= 0 && b != '\n')
				if(b != '\r')
					sb.Append((char)b);
			if(b < 0 && sb.Length == 0)
				throw new IOException("the connection closed");
			return sb.ToString();
		}

		static void Copy(Stream s, Stream to, int count)
		{
			byte[] buf = new byte[8192];
			while(count > 0) {
				int n = s.Read(buf, 0, Math.Min(buf.Length, count));
				if(n <= 0)
					throw new IOException("the body is cut short");
				to.Write(buf, 0, n);
				count -= n;
			}
		}

		byte[] Route(string method, string path, Dictionary<string, string> headers, byte[] body, ref int status, ref string type)
		{
			string query = path.Contains("?") ? path.Substring(path.IndexOf('?') + 1) : "";
			path = path.Contains("?") ? path.Substring(0, path.IndexOf('?')) : path;
			if(path.StartsWith("http://"))
				path = new Uri(path).AbsolutePath;
			string contentType;
			headers.TryGetValue("Content-Type", out contentType);
			Dictionary<string, byte[]> form = Form(contentType ?? "", body, query);
			string cmd = Text(form, "cmd");
			if(method == "POST" && path.EndsWith("/audioFileUpload"))
				return Upload(form, ref status);
			if(method == "GET" && path.StartsWith("/WW2_ChatServer/voice/")) {
				int n;
				lock(voices) {
					if(int.TryParse(Path.GetFileNameWithoutExtension(path), out n) && n >= 0 && n < voices.Count) {
						type = "application/octet-stream";
						return voices[n];
					}
				}
			} else if(cmd == "1000") {
				type = "application/json; charset=utf-8";
				return Encoding.UTF8.GetBytes(Directory1000(form).ToJsonString());
			} else if(method == "GET" && (path == "/bulletin" || path == "/help" || path == "/update")) {
				type = "text/html; charset=utf-8";
				string text = Json.Str(server.World.Data["pages"], path.Substring(1));
				return Encoding.UTF8.GetBytes("<html><body><p>" + WebUtility.HtmlEncode(text) + "</p></body></html>");
			}
			status = 404;
			return Encoding.UTF8.GetBytes("Not found: " + method + " " + path);
		}

		// The self-service directory: where the game server is, whether the client must update, and a login ticket.
		JsonObject Directory1000(Dictionary<string, byte[]> form)
		{
			JsonObject r = new JsonObject();
			string user = Text(form, "dranenexId");
			if(user.Length == 0) {
				r["codeState"] = -1;
				r["errInfo"] = "No account: log in to the account service first.";
				return r;
			}
			JsonNode client = server.World.Data["client"];
			Version have, latest = new Version(Json.Str(client, "version")), least = new Version(Json.Str(client, "minVersion"));
			if(!Version.TryParse(Text(form, "version"), out have))
				have = new Version(0, 0);
			int update = have < least ? 2 : (have < latest ? 1 : 0);
			string b = Guid.NewGuid().ToString("N").Substring(0, 16);
			long m = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			string h = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(b + ":" + m + ":" + user + ":" + secret))).Substring(0, 32).ToLowerInvariant();
			lock(tickets)
				tickets[b] = m + ":" + h + ":" + user;
			r["codeState"] = 1;
			r["errInfo"] = "";
			r["updateType"] = update;
			r["msg"] = update == 0 ? "" : "Version " + latest + " of the game is out" + (update == 2 ? "; version " + have + " can no longer play." : ".");
			r["updateURL"] = Url("update");
			r["address"] = "127.0.0.1";
			r["port"] = server.Port;
			r["b"] = b;
			r["m"] = m;
			r["h"] = h;
			r["client"] = latest.ToString();
			return r;
		}

		// Keeps the uploaded clip; the body of the answer is its URL.
		byte[] Upload(Dictionary<string, byte[]> form, ref int status)
		{
			byte[] file;
			if(!form.TryGetValue("fileVoiceItem", out file) || file.Length == 0) {
				status = 400;
				return Encoding.UTF8.GetBytes("No fileVoiceItem in the upload.");
			}
			int n;
			lock(voices) {
				voices.Add(file);
				n = voices.Count - 1;
			}
			Console.WriteLine("[http] voice " + n + " from player " + Text(form, "playerId") + ": " + file.Length + " bytes");
			return Encoding.UTF8.GetBytes(Url("WW2_ChatServer/voice/" + n + ".zip"));
		}

		static string Text(Dictionary<string, byte[]> form, string name)
		{
			byte[] v;
			return form.TryGetValue(name, out v) ? Encoding.UTF8.GetString(v) : "";
		}

		// The fields of the query, of an url-encoded body or of a multipart body.
		static Dictionary<string, byte[]> Form(string contentType, byte[] body, string query)
		{
			Dictionary<string, byte[]> form = new Dictionary<string, byte[]>();
			int bi = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			string encoded = query;
			if(contentType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) && bi > 0)
				Multipart(body, contentType.Substring(bi + 9).Split(';')[0].Trim('"', ' '), form);
			else
				encoded += "&" + Encoding.UTF8.GetString(body);
			NameValueCollection fields = HttpUtility.ParseQueryString(encoded);
			foreach(string k in fields.AllKeys)
				if(k != null && !form.ContainsKey(k))
					form[k] = Encoding.UTF8.GetBytes(fields[k]);
			return form;
		}

		static void Multipart(byte[] body, string boundary, Dictionary<string, byte[]> form)
		{
			byte[] delim = Encoding.ASCII.GetBytes("--" + boundary);
			int pos = IndexOf(body, delim, 0);
			while(pos >= 0) {
				int start = pos + delim.Length;
				int next = IndexOf(body, delim, start);
				if(next < 0)
					break;
				int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
				if(headEnd > 0 && headEnd < next) {
					string head = Encoding.UTF8.GetString(body, start, headEnd - start);
					Match name = Regex.Match(head, "\\bname=\"?([^\";\\r\\n]*)");
					int end = next - 2;	// the CRLF before the delimiter
					if(name.Success && end >= headEnd + 4) {
						byte[] value = new byte[end - headEnd - 4];
						Array.Copy(body, headEnd + 4, value, 0, value.Length);
						form[name.Groups[1].Value] = value;
					}
				}
				pos = next;
			}
		}

		static int IndexOf(byte[] data, byte[] pattern, int from)
		{
			for(int i = from; i <= data.Length - pattern.Length; i++) {
				int j = 0;
				while(j < pattern.Length && data[i + j] == pattern[j])
					j++;
				if(j == pattern.Length)
					return i;
			}
			return -1;
		}
	}
}
