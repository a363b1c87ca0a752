/*
 * Keeps the input object that opened the keyboard; OpenKeyboard sets it and CloseKeyboard clears
 * it, each raising its own open or close flag.
 */
using UnityEngine;

public class keyboardUp : MonoBehaviour {

	Vector3 _UpMove = Vector3.zero;

	bool _isKeyboardOpen;
	bool _isKeyboardClose;
	GameObject _inputObj;

	void Start () 
	{

	}

	void OnEnable()
	{

	}
	
	void OnDisable()
	{

	}
	
	void OpenKeyboard(GameObject obj)
	{
		_inputObj = obj;
		_isKeyboardOpen = true;

	}
	
	void CloseKeyboard(string text)
	{
		_inputObj = null;
		_isKeyboardClose = true;
	}

	void Update () 
	{
	
	}
}
