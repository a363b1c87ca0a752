/*
 * Places a native web view over a framed area of the UI. Start widens the black background to the
 * screen width minus a border and moves two corner markers near its edges. UpdateWebView turns
 * those markers into screen points and passes them, with the URL, to SDK_PHONE. After the object
 * is destroyed, _finalClose blocks further updates and shows.
 */
using UnityEngine;

public class UIWebViewController : MonoBehaviour
{
    public Transform _topLeft;
    public Transform _bottomRight;
    public Camera _uiCamera;
    public GameObject _Background_black;
    /// <summary>
    /// Set on destroy so that later calls to UpdateWebView and ShowWebView do nothing.
    /// </summary>
    bool _finalClose;

    public void UpdateWebView(string url)
    {
        if (_finalClose)
        {
            return;
        }
        if (_uiCamera == null || _topLeft == null || _bottomRight == null)
        {
            return;
        }
        Vector3 topLeft = _uiCamera.WorldToScreenPoint(_topLeft.position);
        Vector3 bottomRight = _uiCamera.WorldToScreenPoint(_bottomRight.position);
        Game.DebugLog("ShowWebView" + url);
        SDK_PHONE.UpdateWebView(url, topLeft, bottomRight);
    }

    public void ShowWebView()
    {
        if (_finalClose)
        {
            return;
        }
        Game.DebugLog("ShowWebView");
        SDK_PHONE.ShowWebView();
    }

    public void CloseWebView()
    {
        Game.DebugLog("CloseWebView");
        SDK_PHONE.CloseWebview();
    }

    private void Start()
    {
        _finalClose = false;
        float borderWidth = 10;
        Vector2 screenSize = Game.ScreenSize();
        float backgroundWidth = screenSize.x - borderWidth * 2;
        _Background_black.transform.localScale = new Vector3(backgroundWidth, _Background_black.transform.localScale.y, _Background_black.transform.localScale.z);

        // For a screen width of 1000, the background becomes 980 wide and the corners sit at ±485,
        // five units inside each edge.
        float cornerX = (backgroundWidth - borderWidth) * 0.5f;
        _topLeft.localPosition = new Vector3(-cornerX, _topLeft.localPosition.y, _topLeft.localPosition.z);
        _bottomRight.localPosition = new Vector3(cornerX, _bottomRight.localPosition.y, _bottomRight.localPosition.z); 


    }

    private void OnDestroy()
    {
        // The flag is set before closing, so any UpdateWebView or ShowWebView call that comes
        // after it returns early.
        _finalClose = true;
        CloseWebView();
    }
}
