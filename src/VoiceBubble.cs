/*
 * Shows incoming team voice messages as a queued bubble and records outgoing ones. Start hooks
 * OnMessageArrive to the game's chat event; each accepted message joins _msgs and downloads in the
 * background. Playback always takes _msgs[0], which OnPlayFinished, or a click during playback,
 * removes. Recording runs from press until release or the 15 second cap, with AudioTool calling
 * back by method name into UploadVoice and SetRecordLength, and the text returned by the upload is
 * then sent to the server as command 5409. Background music is muted while recording or playing
 * and restored afterwards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

public class VoiceBubble : MonoBehaviour
{
	public GameObject _btRecord;
	public Transform _recordProgress;
	public UILabel _lbCount;
	public UILabel _lbName;
	public UIImageButton _bubble;
	public UISprite _speakerIcon;

	private bool _isPlaying = false;
	private bool _visible = false;

	/// <summary>
	/// Queue of pending voice messages; index 0 is the one shown and played.
	/// </summary>
	private List<VoiceMessage> _msgs;
	private const float _minLength = 1.0f;
	private const float _maxLength = 15.0f;
	private float _recordBeginTime;
	private bool _recording = false;
	private string _recordLength;

	void Start()
	{
		Game.getGame().updateChatEvent += OnMessageArrive;

		_msgs = new List<VoiceMessage>();

		// UIButtonMessage calls the named methods on this object by message, so renaming
		// OnBubbleClick, OnPressRecord or OnReleaseRecord breaks the wiring.
		UIButtonMessage btMsg = _bubble.gameObject.AddComponent<UIButtonMessage>();
		btMsg.trigger = UIButtonMessage.Trigger.OnClick;
		btMsg.target = gameObject;
		btMsg.functionName = "OnBubbleClick";

		if (_btRecord != null)
		{
			UIButtonMessage pressMsg = _btRecord.AddComponent<UIButtonMessage>();
			pressMsg.trigger = UIButtonMessage.Trigger.OnPress;
			pressMsg.target = gameObject;
			pressMsg.functionName = "OnPressRecord";

			UIButtonMessage releaseMsg = _btRecord.AddComponent<UIButtonMessage>();
			releaseMsg.trigger = UIButtonMessage.Trigger.OnRelease;
			releaseMsg.target = gameObject;
			releaseMsg.functionName = "OnReleaseRecord";

			// A width of 0 empties the progress bar; 24 is its fixed height.
			_recordProgress.localScale = new Vector3(0, 24, 1);
		}

		this.Hide();
	}

	void Update()
	{
		// Update runs only while the component is enabled: OnPressRecord enables it and StopRecord
		// disables it. For example, 7.5 seconds in, the bar is 400 * 7.5 / 15 = 200 wide, and past
		// 15 seconds recording stops.
		if (_recording)
		{
			float time = Time.realtimeSinceStartup - _recordBeginTime;
			_recordProgress.localScale = new Vector3(400 * time / _maxLength, 24, 1);

			if (time > _maxLength)
			{
				this.StopRecord();
			}
		}
	}

	/// <summary>
	/// Only the newest chat entry is checked. It is queued only if it is a voice message (type 1)
	/// on the team voice channel, from another player who is not blocked in VoiceSetting.
	/// </summary>
	void OnMessageArrive()
	{
		List<sProt5400> chatList = Game.getGame().ChatList;
		if (chatList == null || chatList.Count == 0)
			return;
		sProt5400 msg = chatList[chatList.Count-1];
		if (msg._messageType != 1)
			return;
		if (VoiceSetting.IsBlocked(msg._playerId))
			return;
		if (msg._channelId == (int)enumChannelId.cVoiceTeam && msg._playerId != Game.getGame().playid)
		{
			VoiceMessage vMsg = new VoiceMessage();
			vMsg._url = msg._voiceURL;
			vMsg._name = msg._playerNickName;
			vMsg._bytes = null;
			_msgs.Add(vMsg);
			// The download starts at once, so the bytes may already be loaded when this message
			// reaches the head of the queue.
			StartCoroutine(LoadVoice(vMsg));

			if (!_visible)
			{
				Show();
			}
			if (VoiceSetting.AutoPlay)
			{
				Play();
			}

			UpdateBubble();
		}
	}

	void OnPressRecord()
	{
		if (!_recording)
		{
			// Any playback is stopped first, and Play refuses to start while _recording is set, so
			// recording and playback never overlap.
			_recording = true;
			if (_isPlaying)
				Stop();

			enabled = true;
			Game.getGame().backMusicPlay(false);
			// AudioTool reports back to this game object by its name, using the two method names
			// given, so those names must match the methods below.
			AudioTool.startRecord(gameObject.name, "UploadVoice", "SetRecordLength");
			_recordProgress.localScale = new Vector3(0, 24, 1);
			_recordBeginTime = Time.realtimeSinceStartup;
		}
	}

	void OnReleaseRecord()
	{
		this.StopRecord();
	}
	void SetRecordLength(string time)
	{
		_recordLength = time;
	}

	//发送的实际上是url 
	void UploadVoice(string path)
	{
		// Recordings shorter than _minLength are dropped. The check compares the callback time
		// with the press time, so a release 0.6 seconds after pressing sends nothing.
		if (Time.realtimeSinceStartup < _recordBeginTime + _minLength)
		{
			return;
		}

		FileInfo fileInfo = new FileInfo(path);
		int fileLength = (int)fileInfo.Length;
		byte[] data = new byte[fileLength];
		
		Debug.Log("fileLength data length:" + fileLength);

		FileStream fs = new FileStream(path, FileMode.Open);
		fs.Read(data, 0, fileLength);
		fs.Close();

		// Uploads are compressed here and LoadVoice decompresses downloads, both with
		// CompressionHelper.
		byte[] compressData = CompressionHelper.Compress(data);

		WWWForm post = new WWWForm();
		post.AddField("playerId", Game.getGame().playid.ToString());
		post.AddBinaryData("fileVoiceItem", compressData, "record.zip", "application/octet-stream");

		WWW upRequest = new WWW("http://voice.example:8080/WW2_ChatServer/audioFileUpload", post);
		StartCoroutine(WaitForUploadRequest(upRequest));
	}
	
	IEnumerator WaitForUploadRequest(WWW request)
	{
		// On success, the response text is treated as the voice URL and forwarded in a 5409
		// request; a failure is only logged.
		yield return request;
		
		if (request.error == null)
		{
			Send5409(request.text);
			Debug.Log("WWW Ok!: " + request.text);
		}
		else
		{
			Debug.Log("WWW Error: " + request.error);
		}
	}
	
	void Send5409(string url)
	{
		JSONObject pJSONObj = new JSONObject(JSONObject.Type.OBJECT);
		pJSONObj.AddField("cmd", 5409);
		pJSONObj.AddField("battleId", Game.getGame().info5900._battleId);
		pJSONObj.AddField("channelId", (int)enumChannelId.cVoiceTeam);
		pJSONObj.AddField("messageType", 1);
		// len carries whatever string SetRecordLength last stored.
		pJSONObj.AddField("len", _recordLength);
		pJSONObj.AddField("voice", url);

		Game.getGame().getRequest().SendGet(pJSONObj);
	}

	void StopRecord()
	{
		if (_recording)
		{
			_recording = false;
			Game.getGame().backMusicPlay(true);
			AudioTool.stopRecord();
			_recordProgress.localScale = new Vector3(0, 24, 1);

			enabled = false;
		}
	}

	IEnumerator LoadVoice(VoiceMessage msg)
	{
		WWW request = new WWW(msg._url);
		yield return request;

		if (request.error == null)
		{
				// On failure _bytes stays null, which PlayVoice treats as not yet loaded until its
				// wait runs out.
				msg._bytes = CompressionHelper.DeCompress(request.bytes);
		}
		else
		{
			Debug.Log("WWW Error: " + request.error);
		}
	}

	void UpdateBubble()
	{
		int num = _msgs.Count;
		if (num > 0)
		{
			VoiceMessage firstMsg = _msgs[0];
			// The count label appears only when two or more messages are queued; for example,
			// three queued messages show "3".
			if (num > 1)
			{
				_lbCount.alpha = 1f;
				_lbCount.text = num.ToString();
			}
			else
				_lbCount.alpha = 0f;
			_lbName.text = firstMsg._name;
			// show bubble according to playing or not.
			if (_isPlaying)
			{
				_bubble.normalSprite = "bf_voice_playing";
				_bubble.hoverSprite = "bf_voice_playing";
				_bubble.pressedSprite = "bf_voice_playing_1";
			}
			else
			{
				_bubble.normalSprite = "bf_voice_msg";
				_bubble.hoverSprite = "bf_voice_msg";
				_bubble.pressedSprite = "bf_voice_msg_1";
			}
		}
		else
		{
			// Once the queue is empty, the bubble hides.
			if (_visible)
			{
				Hide();
			}
		}
	}

	void OnBubbleClick()
	{
		// A click during playback skips: it stops and discards the current message, then starts
		// the next one if autoplay is on.
		if (_isPlaying)
		{
			Stop ();
			_msgs.RemoveAt(0);
			if (VoiceSetting.AutoPlay)
			{
				Play();
			}
		}
		else
		{
			Play ();
		}
		
		UpdateBubble();
	}

	// hide & show stuff.
	void Show()
	{
		_lbCount.alpha = 1f;
		_lbName.alpha = 1.0f;
		_bubble.target.alpha = 1.0f;
		TweenScale.Begin(gameObject, 0.3f, new Vector3(1, 1, 1));
		
		_visible = true;
	}
	
	void Hide()
	{
		_lbCount.alpha = 0f;
		_lbName.alpha = 0.0f;
		_bubble.target.alpha = 0.0f;
		TweenScale.Begin(gameObject, 0.3f, new Vector3(1, 0, 1));
		
		_visible = false;
	}

	// start playing
	void Play()
	{
		if (!_isPlaying && _msgs.Count > 0 && !_recording)
		{
			// The coroutine is started by name so that Stop can end it with
			// StopCoroutine("PlayVoice").
			StartCoroutine("PlayVoice", _msgs[0]);

			_isPlaying = true;
		}
	}
	IEnumerator PlayVoice(VoiceMessage msg)
	{
		float waitStart = Time.realtimeSinceStartup;
		// wait until load finish.
		while (msg._bytes == null && Time.realtimeSinceStartup - waitStart < 8)
		{
			yield return null;
		}
		
		if (msg._bytes != null)
		{
			Game.getGame().backMusicPlay(false);
			AudioTool.Play(msg._bytes, gameObject.name, "OnPlayFinished");
		}
		else
		{
			_isPlaying = false;
			UpdateBubble();
		}
	}

	void Stop()
	{
		StopCoroutine("PlayVoice");
		AudioTool.Stop();
		Game.getGame().backMusicPlay(true);
		_isPlaying = false;
	}	

	/// <summary>
	/// AudioTool calls this when playback ends; it removes the played head and goes on to the next
	/// message if autoplay is on.
	/// </summary>
	void OnPlayFinished()
	{
		if (_msgs.Count > 0)
		{
			_msgs.RemoveAt(0);
		}
		_isPlaying = false;
		Game.getGame().backMusicPlay(true);
		
		if (VoiceSetting.AutoPlay)
		{
			Play();
		}

		UpdateBubble();
	}

	public class VoiceMessage
	{
		public string _name;
		public string _url;
		public byte[] _bytes;
	}
}
