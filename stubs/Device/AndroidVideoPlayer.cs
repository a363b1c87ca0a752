// Stand-in for the phone's full-screen video player plug-in: "plays" a movie for its length, then calls back.
using System.IO;
using UnityEngine;

public static class AndroidVideoPlayer
{
	// Length of a movie whose file is not on this machine.
	public const float DEFAULT_LENGTH = 2f;

	static Playback _playback;

	public static void Play(string url, FullScreenMovieScalingMode scaling, FullScreenMovieControlMode control, string goName, string callbackMethod)
	{
		if(_playback == null) {
			GameObject go = new GameObject("AndroidVideoPlayer");
			Object.DontDestroyOnLoad(go);
			_playback = go.AddComponent<Playback>();
		}
		float length = MovieLength(Path.Combine(Path.Combine(Application.dataPath, "StreamingAssets"), url));
		Debug.Log("AndroidVideoPlayer: playing " + url + " (" + length + " s)");
		_playback.Begin(length, control == FullScreenMovieControlMode.CancelOnInput, goName, callbackMethod);
	}

	// The duration in an MP4's movie header, or DEFAULT_LENGTH.
	static float MovieLength(string path)
	{
		if(!File.Exists(path))
			return DEFAULT_LENGTH;
		byte[] b = File.ReadAllBytes(path);
		for(int i = 0; i + 32 < b.Length; i++) {
			if(b[i] != 'm' || b[i + 1] != 'v' || b[i + 2] != 'h' || b[i + 3] != 'd')
				continue;
			int p = i + 4;
			bool v1 = b[p] == 1;
			p += v1 ? 20 : 12;
			long scale = ReadBig(b, p, 4);
			long duration = ReadBig(b, p + 4, v1 ? 8 : 4);
			return scale > 0 ? (float)duration / scale : DEFAULT_LENGTH;
		}
		return DEFAULT_LENGTH;
	}

	static long ReadBig(byte[] b, int p, int n)
	{
		long v = 0;
		for(int i = 0; i < n && p + i < b.Length; i++)
			v = (v << 8) | b[p + i];
		return v;
	}

	// The hidden object that waits out the movie (or a touch, when input cancels it) and calls back.
	public class Playback : MonoBehaviour
	{
		bool _playing;
		bool _cancelOnInput;
		string _goName;
		string _method;

		public void Begin(float length, bool cancelOnInput, string goName, string method)
		{
			CancelInvoke();
			_playing = true;
			_cancelOnInput = cancelOnInput;
			_goName = goName;
			_method = method;
			Invoke("Finish", length);
		}

		void Update()
		{
			if(_playing && _cancelOnInput && (Input.touchCount > 0 || Input.GetMouseButtonDown(0)))
				Finish();
		}

		void Finish()
		{
			if(!_playing)
				return;
			_playing = false;
			CancelInvoke();
			Engine.UnitySendMessage(_goName, _method, "");
		}
	}
}
