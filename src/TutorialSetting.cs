/*
 * Settings popup for the tutorial: Start hides the home button, collapses _view to zero scale and
 * loads both sliders from the game's volumes. The slider callbacks write the volumes back one
 * frame later.
 */
using UnityEngine;
using System.Collections;

public class TutorialSetting : MonoBehaviour
{
    public UISlider _music;
    public UISlider _sound;
    public Transform _view;
    public GameObject _btHome;

    TutorialController _controller;

    void Start()
    {
        _btHome.SetActiveRecursively(false);
        _controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<TutorialController>();
        _view.localScale = Vector3.zero;
        _music.sliderValue = Game.getGame().MusicVolume;
        _sound.sliderValue = Game.getGame().SoundVolume;
        Debug.Log(Game.getGame().MusicVolume + "---" + _music.sliderValue);
    }

    IEnumerator OnMusicChange()
    {
        yield return null;
        Game.getGame().MusicVolume = _music.sliderValue;
    }

    IEnumerator OnSoundChange()
    {
        yield return null;
        Game.getGame().SoundVolume = _sound.sliderValue;
    }

    void OnExit()
    {
        _controller.SendMessage("Exit");
        
    }

    void CloseWindow()
    {
        // Clearing PopWindow lets the tutorial dialog and the aiming steps take touches again.
        _controller.PopWindow = false;
        Destroy(gameObject);
    }
}
