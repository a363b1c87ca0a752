// Stand-in for the game's server: one JSON message a line over TCP on 127.0.0.1, answered from a small in-memory world.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Connection
	{
		public TcpClient Client;
		public Player Player;
		StreamWriter writer;
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public Connection(TcpClient client)
		{
			Client = client;
			writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
		}

		public void Send(JsonObject msg)
		{
			lock(writer) {
				try {
					writer.Write(msg.ToJsonString(options) + "\n");
					writer.Flush();
				} catch(Exception) {
					// the client went away; its reader ends the connection
				}
			}
		}

		public void Close()
		{
			try { Client.Client.Shutdown(SocketShutdown.Both); } catch(Exception) { }
			Client.Close();
		}
	}

	public partial class Server
	{
		public World World;
		public HttpServer Http;
		public int Port;

		delegate void Handler(Connection c, JsonObject req, JsonObject reply);
		Dictionary<int, Handler> handlers = new Dictionary<int, Handler>();
		TcpListener listener;
		List<Connection> connections = new List<Connection>();
		List<KeyValuePair<Connection, JsonObject>> pushes = new List<KeyValuePair<Connection, JsonObject>>();

		public Server() : this(World.Load(null))
		{
		}

		public Server(World world)
		{
			World = world;
			Http = new HttpServer(this);
			Register();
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
			lock(connections) {
				foreach(Connection c in connections)
					c.Close();
				connections.Clear();
			}
			lock(World) {
				if(matchTimer != null)
					matchTimer.Dispose();
				foreach(Battle b in Battles.Values)
					if(b.Timer != null)
						b.Timer.Dispose();
			}
			Http.Stop();
		}

		void Accept()
		{
			try {
				while(true) {
					Connection c = new Connection(listener.AcceptTcpClient());
					lock(connections)
						connections.Add(c);
					Thread t = new Thread(() => Serve(c));
					t.IsBackground = true;
					t.Start();
				}
			} catch(Exception) {
				// the listener stopped
			}
		}

		void Serve(Connection c)
		{
			try {
				StreamReader reader = new StreamReader(c.Client.GetStream(), Encoding.UTF8);
				string line;
				while((line = reader.ReadLine()) != null)
					if(line.Trim().Length > 0)
						Handle(c, line);
			} catch(Exception) {
				// connection reset
			}
			lock(World) {
				if(c.Player != null && c.Player.Conn == c)
					c.Player.Conn = null;
				noticed.Remove(c);
			}
			lock(connections)
				connections.Remove(c);
			c.Close();
		}

		void Handle(Connection c, string line)
		{
			JsonObject req;
			try {
				req = JsonNode.Parse(line).AsObject();
			} catch(Exception) {
				Console.WriteLine("[game] bad message: " + line);
				return;
			}
			int cmd = Json.Int(req, "cmd");
			JsonObject reply = new JsonObject();
			reply["cmd"] = cmd;
			reply["codeState"] = 1;
			List<KeyValuePair<Connection, JsonObject>> after;
			lock(World) {
				string who = c.Player == null ? "-" : c.Player.UserName;
				Handler h;
				if(!handlers.TryGetValue(cmd, out h))
					Fail(reply, "Command " + cmd + " is not served here.");
				else if(c.Player == null && cmd != 5500)
					Fail(reply, "Log in first.");
				else {
					try {
						h(c, req, reply);
					} catch(Exception e) {
						Fail(reply, "The server failed on command " + cmd + ": " + e.Message);
					}
				}
				if(c.Player != null)
					who = c.Player.UserName;
				Console.WriteLine("[game] " + cmd + " " + who + " -> " + Json.Int(reply, "codeState") + (Json.Has(reply, "errInfo") ? " " + Json.Str(reply, "errInfo") : ""));
				after = new List<KeyValuePair<Connection, JsonObject>>(pushes);
				pushes.Clear();
			}
			if(reply.ContainsKey("cmd"))	// a handler that answers by pushes only removes it
				c.Send(reply);
			foreach(KeyValuePair<Connection, JsonObject> p in after)
				p.Key.Send(p.Value);
		}

		static void Fail(JsonObject reply, string errInfo)
		{
			reply["codeState"] = -1;
			reply["errInfo"] = errInfo;
		}

		// A message the server sends of its own accord to a player who is online (after the reply at hand).
		void Push(Player p, JsonObject msg)
		{
			if(p == null || p.Conn == null)
				return;
			msg["codeState"] = 1;
			Console.WriteLine("[game] push " + Json.Int(msg, "cmd") + " to " + p.UserName);
			pushes.Add(new KeyValuePair<Connection, JsonObject>(p.Conn, msg));
		}

		static JsonObject Msg(int cmd)
		{
			JsonObject m = new JsonObject();
			m["cmd"] = cmd;
			return m;
		}
	}
}
