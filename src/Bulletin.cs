using UnityEngine;

// A full-screen web page (help, bulletin) under a localised title: the phone's web view, a browser in the editor.
public static class Bulletin
{
	public static void ShowWebPanel(string titleKey, string url)
	{
		Debug.Log("Bulletin " + Localization.instance.Get(titleKey) + ": " + url);
		SDK_PHONE.UpdateWebView(url, new Vector3(0f, Screen.height, 0f), new Vector3(Screen.width, 0f, 0f));
		SDK_PHONE.ShowWebView();
		if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			Application.OpenURL(url);
	}
}
