/*
 * Plays the intro animation and lets the player skip it. A first tap shows a skip label for about
 * two and a half seconds, and a second tap within that window loads Login with _shakeName cleared,
 * so the title appears without its zoom-in. When the animation stops, Update fades the mask to
 * black and disables the component; OnMaskIn loads Login only once that has happened.
 */
using UnityEngine;
using System.Collections;

public class MatineeScene : MonoBehaviour
{
	public UILabel		_skipLable;
	public UISprite		_skipBkg;

	public GameObject	_mask;	
	public GameObject[] _effects;
	
	/// <summary>
	/// Static so Login.Start can read it after the scene change; set true in Start and false only
	/// on a skip.
	/// </summary>
	public static bool _shakeName;
	
	private bool 	_skipping;
	private Animation	_myAnimation;

	void Start()
	{
        Localization.instance.currentLanguage = "Chinese";
		_skipLable.text = Localization.instance.Get("matinee_skip");
		
		_skipLable.alpha	=	0.0f;
		_skipBkg.alpha = 0.0f;
		
		_skipping = false;
		
		_shakeName = true;
		_myAnimation = animation;
	}
	void Update()
	{
		if(Input.touchCount > 0)
		{				
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				OnTouch();		
			}		
		}
		
		if(_myAnimation.isPlaying == false)
		{
			TweenColor.Begin(_mask, 0.5f, Color.black);
			this.enabled = false;
		}		
	}
	
	private void OnTouch()
	{
		if(!_skipping)
		{
			StartCoroutine(ShowSkipLable());
		}
		else
		{
			_shakeName = false;
			Application.LoadLevel("Login");
		}
	}
	
	private IEnumerator ShowSkipLable()
	{
		TweenColor.Begin(	_skipLable.gameObject,
							0.0f, 										
							Color.white);	
		
		TweenColor.Begin(	_skipBkg.gameObject,
							0.0f,
							Color.white);
		
		_skipping = true;
		
		yield return new WaitForSeconds(2.0f);
		
		TweenColor.Begin(	_skipLable.gameObject, 
							0.5f, 
							Color.clear);	
		
		TweenColor.Begin(	_skipBkg.gameObject, 
							0.5f, 
							Color.clear);
		
		yield return new WaitForSeconds(0.5f);
		_skipping = false;

	}
	
	private void OnMaskIn()
	{
		if(this.enabled == false)
		{
			Application.LoadLevel("Login");
		}
	}
	
	private void ShowEffect(int index)
	{
		if(index < 0 || _effects.Length <= index)
		{
			Debug.LogError("Effect index out of range: " + index);
			return;
		}

		GameObject effect = _effects[index];
		if(effect == null)
		{
			Debug.LogError("Effect Object is NULL at index "  + index);
			return;
		}
		
		effect.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Moves the current clip's playback forward by time seconds; a negative value moves it back.
	/// </summary>
	private void Jump(float time)
	{
		AnimationState animetorState = _myAnimation[_myAnimation.clip.name];
		animetorState.time += time;
	}
}
