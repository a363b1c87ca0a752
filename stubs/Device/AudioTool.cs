// Stand-in for the phone's voice recorder/player plug-in: records silence (no microphone) as an 8 kHz WAV file
// of the recorded length, and "plays" a recording for the length its bytes hold, calling back as the plug-in does.
using System;
using System.IO;
using UnityEngine;

public static class AudioTool
{
	public const int SAMPLE_RATE = 8000;	// 8-bit mono samples a second
	const int HEADER = 44;

	public static int channelId;
	public static long targetId;
	public static string _targetNickName;

	static string _goName;
	static string _uploadMethod;
	static string _lengthMethod;
	static float _recordStart = -1f;
	static Player _player;

	public static void startRecord(string goName, string uploadMethod, string lengthMethod)
	{
		_goName = goName;
		_uploadMethod = uploadMethod;
		_lengthMethod = lengthMethod;
		_recordStart = Time.realtimeSinceStartup;
	}

	// Writes the recording and calls back SetRecordLength(seconds) and UploadVoice(path).
	public static void stopRecord()
	{
		if(_recordStart < 0f)
			return;
		float length = Time.realtimeSinceStartup - _recordStart;
		_recordStart = -1f;
		string path = Path.Combine(Application.temporaryCachePath, "record_" + DateTime.Now.Ticks + ".wav");
		File.WriteAllBytes(path, Silence(length));
		Engine.UnitySendMessage(_goName, _lengthMethod, Mathf.Max(1, Mathf.RoundToInt(length)).ToString());
		Engine.UnitySendMessage(_goName, _uploadMethod, path);
	}

	public static void Play(byte[] data, string goName, string method)
	{
		if(_player == null) {
			GameObject go = new GameObject("AudioTool");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_player = go.AddComponent<Player>();
		}
		_player.Begin(Length(data), goName, method);
	}

	public static void Stop()
	{
		if(_player != null)
			_player.CancelInvoke();
	}

	// seconds of 8-bit silence in a WAV file.
	static byte[] Silence(float seconds)
	{
		int samples = (int)(seconds * SAMPLE_RATE);
		byte[] b = new byte[HEADER + samples];
		for(int i = HEADER; i < b.Length; i++)
			b[i] = 128;
		Text(b, 0, "RIFF");
		Int(b, 4, 36 + samples, 4);
		Text(b, 8, "WAVEfmt ");
		Int(b, 16, 16, 4);
		Int(b, 20, 1, 2);			// PCM
		Int(b, 22, 1, 2);			// mono
		Int(b, 24, SAMPLE_RATE, 4);
		Int(b, 28, SAMPLE_RATE, 4);	// bytes a second
		Int(b, 32, 1, 2);
		Int(b, 34, 8, 2);
		Text(b, 36, "data");
		Int(b, 40, samples, 4);
		return b;
	}

	// The playing time of a recording: its WAV data at its byte rate, or raw bytes at SAMPLE_RATE.
	static float Length(byte[] data)
	{
		if(data == null)
			return 0f;
		if(data.Length >= HEADER && data[0] == 'R' && data[1] == 'I' && data[2] == 'F' && data[3] == 'F') {
			int rate = BitConverter.ToInt32(data, 28);
			return rate > 0 ? (float)(data.Length - HEADER) / rate : 0f;
		}
		return (float)data.Length / SAMPLE_RATE;
	}

	static void Text(byte[] b, int p, string s)
	{
		for(int i = 0; i < s.Length; i++)
			b[p + i] = (byte)s[i];
	}

	static void Int(byte[] b, int p, int v, int n)
	{
		for(int i = 0; i < n; i++)
			b[p + i] = (byte)(v >> (8 * i));
	}

	// The hidden object that waits out a playback and calls back.
	public class Player : MonoBehaviour
	{
		string _goName;
		string _method;

		public void Begin(float length, string goName, string method)
		{
			CancelInvoke();
			_goName = goName;
			_method = method;
			Invoke("Finish", length);
		}

		void Finish()
		{
			Engine.UnitySendMessage(_goName, _method, "");
		}
	}
}
