/*
 * Keeps one TCP connection to the game server: SendGet writes each request as one JSON line, and a
 * background thread started by Connect passes every non-blank received line to the listener's
 * receiveJSON on that thread. The reader is bound to the TcpClient it started with and stops
 * delivering once _client refers to another, so Close or a reconnect silences the old thread.
 * Errors are not thrown to callers; a drop not caused by Close sets _lost.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

// 与游戏服务器的连接：一条TCP连接，双向每行一个JSON消息（UTF-8）
public class GameRequest
{
	private SocketClassListener _listener;
	private TcpClient _client;
	private NetworkStream _stream;
	private volatile bool _closing;
	private Dictionary<int, RequestDelegate> _callbacks = new Dictionary<int, RequestDelegate>();

	// 连接意外断开（读到0字节或异常，且不是主动关闭）
	public volatile bool _lost;

	public GameRequest(SocketClassListener listener)
	{
		_listener = listener;
	}

	public bool IsConnected()
	{
		// Stays true after the peer drops, until SocketClose or Close runs, so callers need _lost
		// as well.
		return _stream != null;
	}

	// 环境变量 GAME_SERVER=host:port 设置时，无论给出什么地址都连到那里
	public bool Connect(string ip, int port)
	{
		Close();
		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		if (!string.IsNullOrEmpty(server) && server.LastIndexOf(':') > 0)
		{
			int i = server.LastIndexOf(':');
			ip = server.Substring(0, i);
			port = int.Parse(server.Substring(i + 1));
		}
		TcpClient client = new TcpClient();
		try
		{
			// Wait returns false after 5000 ms, and the throw sends that case down the same
			// logging and cleanup path as a connect error, which Wait wraps in an
			// AggregateException, hence GetBaseException.
			if (!client.ConnectAsync(ip, port).Wait(5000))
			{
				throw new TimeoutException("timeout");
			}
		}
		catch (Exception e)
		{
			Debug.LogError("[net] connect " + ip + ":" + port + " failed: " + e.GetBaseException().Message);
			client.Close();
			return false;
		}
		client.NoDelay = true;
		_client = client;
		_stream = client.GetStream();
		_closing = false;
		_lost = false;
		Game.DebugLog("[net] connected " + ip + ":" + port);
		Thread reader = new Thread(ReadLoop);
		reader.IsBackground = true;
		reader.Start(client);
		return true;
	}

	private void ReadLoop(object state)
	{
		TcpClient client = (TcpClient)state;
		try
		{
			StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
			string line;
			while ((line = reader.ReadLine()) != null && client == _client)
			{
				if (line.Trim().Length > 0)
				{
					_listener.receiveJSON(line);
				}
			}
		}
		catch (Exception)
		{
		}
		// SocketClose leaves _closing false, so the drop it causes is reported here, while a drop
		// after Close is not.
		if (client == _client && !_closing)
		{
			_lost = true;
		}
	}

	public void SendGet(JSONObject json)
	{
		SendGet(json, null);
	}

	// callback：收到该cmd的回复后调用一次
	public void SendGet(JSONObject json, RequestDelegate callback)
	{
		int cmd = json.GetField("cmd", JSONObject.Type.NULL).n;
		if (callback != null)
		{
			_callbacks[cmd] = callback;
		}
		if (_stream == null)
		{
			Debug.LogWarning("[net] not connected, dropped " + cmd);
			return;
		}
		Game.DebugLog("[net] send " + cmd);
		byte[] data = Encoding.UTF8.GetBytes(json.print() + "\n");
		try
		{
			_stream.Write(data, 0, data.Length);
		}
		catch (Exception e)
		{
			Debug.LogError("[net] send " + cmd + " failed: " + e.Message);
			if (!_closing)
			{
				_lost = true;
			}
		}
	}

	public RequestDelegate TakeCallback(int cmd)
	{
		RequestDelegate cb;
		if (_callbacks.TryGetValue(cmd, out cb))
		{
			_callbacks.Remove(cmd);
		}
		return cb;
	}

	// 关闭socket（不标记为主动关闭：读线程会报告断线）
	public void SocketClose()
	{
		if (_client != null)
		{
			_client.Close();
		}
		_stream = null;
	}

	// 主动关闭，不报告断线
	public void Close()
	{
		// Set before the socket is closed, so neither the woken reader nor a failing SendGet
		// reports this shutdown as a lost connection.
		_closing = true;
		_lost = false;
		_callbacks.Clear();
		TcpClient client = _client;
		_client = null;
		_stream = null;
		if (client != null)
		{
			client.Close();
		}
	}
}
