/*
 * Shows a tutorial dialog that slides in, pages through lines of a localized story text one tap at
 * a time, and slides out again. Start picks the story asset by language and finds the
 * TutorialController. Play and Stop are coroutines keyed by a storyId, which must match both an
 * entry in _sections and a heading in the story text. Tap paging pauses while the controller's
 * PopWindow flag is set, and each section can fire NotifyObjects when its words end and after it
 * has flown out.
 */
using UnityEngine;
using System.Collections;
using System;

public class TutorialGirl : MonoBehaviour
{
    /// <summary>
    /// Per-story settings matched by storyId; _showButton keeps the dialog on screen with its
    /// buttons instead of flying out.
    /// </summary>
    [Serializable]
    public class StorySection
    {
        public string storyId;
        public bool _showButton;
        public bool _flyIn;
        public bool _flyOut;
        public NotifyObjects onWordEnd;
        public NotifyObjects onFinish;
    }

    public float _easeSpeed = 1.0f;
    public UILabel _lable;
    public UISprite _dialog;
    public UISprite _arrow;
    public GameObject _buttonRoot;

    TextAsset _StoryText;
    public StorySection[] _sections;
    TutorialController _controller;

    void Start()
    {
        _controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<TutorialController>();
        _buttonRoot.SetActiveRecursively(false);

        // zh_CN and any unlisted language both load Story_cn; only en loads Story_us.
        switch (Localization.instance.currentLanguage)
        {
            case "zh_CN":
                _StoryText = Resources.Load("Localization/Tutorial/Story_cn") as TextAsset;
                break;
            case "en":
                _StoryText = Resources.Load("Localization/Tutorial/Story_us") as TextAsset;
                break;
            default:
                _StoryText = Resources.Load("Localization/Tutorial/Story_cn") as TextAsset;
                break;
        }
    }

    IEnumerator Play(string storyId)
    {
        // The first section whose storyId matches wins, so a later duplicate is never used.
        StorySection section = null;
        foreach (StorySection s in _sections)
        {
            if (s.storyId == storyId)
            {
                section = s;
                break;
            }
        }

        if (section == null)
        {
            Debug.LogError("Tutorial girl can't find story of " + storyId);
            yield break;
        }

        // Colours are captured before any fade so the fly-in can tween back to them and the
        // fly-out can restore them for the next Play.
        Color oldLableColor = _lable.color;
        Color oldDlgColor = _dialog.color;
        Color oldArrowColor = _arrow.color;

        if (section._flyIn)
        {
            _lable.color = Color.clear;
            _dialog.color = Color.clear;
            _arrow.color = Color.clear;
            // Slides to local (0,0,-1) over _easeSpeed seconds while fully transparent, then fades
            // the three widgets back to their captured colours over 0.2 s.
            Hashtable ht = iTween.Hash("islocal", true, "position", new Vector3(0, 0, -1), "time", _easeSpeed, "easetype", iTween.EaseType.easeOutQuad);
            iTween.MoveTo(gameObject, ht);
            yield return new WaitForSeconds(_easeSpeed);

            TweenColor.Begin(_dialog.gameObject, 0.2f, oldDlgColor);
            TweenColor.Begin(_lable.gameObject, 0.2f, oldLableColor);
            TweenColor.Begin(_arrow.gameObject, 0.2f, oldArrowColor);
        }
        else
        {
            transform.localPosition = new Vector3(0, 0, -1);
        }

        if (section._showButton)
        {
            _buttonRoot.SetActiveRecursively(true);
            // The arrow is destroyed rather than hidden, so it is gone for every later Play on
            // this object.
            Destroy(_arrow.gameObject);
        }

        // The chapter is the text after the line holding storyId, up to the next '@', trimmed and
        // split on newlines; for example "intro\nHello\nBye\n@" with storyId intro gives the two
        // lines Hello and Bye.
        int chapterBegin = _StoryText.text.IndexOf(storyId);
        chapterBegin = _StoryText.text.IndexOf('\n', chapterBegin) + 1;
        int chapterEnd = _StoryText.text.IndexOf('@', chapterBegin);
        string chapter = _StoryText.text.Substring(chapterBegin, chapterEnd - chapterBegin).Trim();
        string[] lines = chapter.Split('\n');

        int inx = 0;
        _lable.text = lines[inx];
        while (true)
        {
            // Each pass waits one frame, so at most one touch is read per frame; taps are ignored
            // while PopWindow is set.
            yield return null;

            if (!_controller.PopWindow)
            {
                if (Input.touchCount > 0)
                {
                    TouchPhase phase = Input.GetTouch(0).phase;
                    if (phase == TouchPhase.Began)
                    {
                        ++inx;
                        // A tap on the last line ends the loop instead of showing more text; with
                        // two lines, the first tap shows the second line and the second tap exits.
                        if (inx >= lines.Length)
                        {
                            break;
                        }

                        // Fades the label out for 0.2 s, swaps the text, then fades it back to its
                        // captured colour.
                        TweenColor.Begin(_lable.gameObject, 0.2f, Color.clear);
                        yield return new WaitForSeconds(0.2f);
                        _lable.text = lines[inx];
                        TweenColor.Begin(_lable.gameObject, 0.2f, oldLableColor);
                    }
                }
            }
        }

        if (section.onWordEnd != null)
        {
            section.onWordEnd.Notify();
        }

        // A section with buttons stays on screen even if _flyOut is set, and its onFinish then
        // does not fire.
        if (section._flyOut && !section._showButton)
        {
            TweenColor.Begin(_dialog.gameObject, 0.2f, Color.clear);
            TweenColor.Begin(_lable.gameObject, 0.2f, Color.clear);
            TweenColor.Begin(_arrow.gameObject, 0.2f, Color.clear);
            yield return new WaitForSeconds(0.2f);

            Hashtable ht = iTween.Hash("islocal", true, "position", new Vector3(-800, 0, -1), "time", _easeSpeed, "easetype", iTween.EaseType.easeInQuad);
            iTween.MoveTo(gameObject, ht);

            yield return new WaitForSeconds(_easeSpeed);

            // Colours are put back after the slide so the hidden dialog is ready for the next
            // fly-in.
            _lable.color = oldLableColor;
            _dialog.color = oldDlgColor;
            _arrow.color = oldArrowColor;

            if (section.onFinish != null)
            {
                section.onFinish.Notify();
            }
        }
    }

    /// <summary>
    /// Runs the same fade and slide-out to x = -800 as the end of Play, whatever the section's
    /// _flyOut and _showButton settings, then fires onFinish.
    /// </summary>
    IEnumerator Stop(string storyId)
    {
        StorySection section = null;
        foreach (StorySection s in _sections)
        {
            if (s.storyId == storyId)
            {
                section = s;
                break;
            }
        }

        if (section == null)
        {
            Debug.LogError("Tutorial girl can't find story of " + storyId);
            yield break;
        }

        Color oldLableColor = _lable.color;
        Color oldDlgColor = _dialog.color;
        Color oldArrowColor = _arrow.color;

        TweenColor.Begin(_dialog.gameObject, 0.2f, Color.clear);
        TweenColor.Begin(_lable.gameObject, 0.2f, Color.clear);
        TweenColor.Begin(_arrow.gameObject, 0.2f, Color.clear);
        yield return new WaitForSeconds(0.2f);

        Hashtable ht = iTween.Hash("islocal", true, "position", new Vector3(-800, 0, -1), "time", _easeSpeed, "easetype", iTween.EaseType.easeInQuad);
        iTween.MoveTo(gameObject, ht);

        yield return new WaitForSeconds(_easeSpeed);

        _lable.color = oldLableColor;
        _dialog.color = oldDlgColor;
        _arrow.color = oldArrowColor;

        if (section.onFinish != null)
        {
            section.onFinish.Notify();
        }
    }
}
