/*
 * Plays the full-screen video named by _videoName when the object starts, then stops it and loads
 * _nextScene once the native side reports that playback finished.
 */
using UnityEngine;

public class CompanyLogo : MonoBehaviour
{
		public WSFullScreenMovieScalingMode _mode;
		public string _nextScene;
		public string _videoName = "CompLogo.mp4";
		public bool _registerPushNotify = true;
	
		void Start ()
		{
				SDK_PHONE.PlayMovie (_videoName, _mode, 0, 0, Screen.width, Screen.height, gameObject.name, "OnMovieFinished");
		}
	
		void Update ()
		{
		}
		
		void OnMovieFinished (string msg)
		{
				SDK_PHONE.StopMovie ();
				Application.LoadLevel (_nextScene);
		}
}
