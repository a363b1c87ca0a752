using UnityEngine;

public class AutoChangeUIbgSize : MonoBehaviour {

    // Use this for initialization
    void Start()
	{
        this.transform.localScale = new Vector3(Game.ScreenSize().x, Game.ScreenSize().y, 1);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Rescales on every enable so a re-shown background matches the current screen size.
    /// </summary>
    void OnEnable()
    {
        this.transform.localScale = new Vector3(Game.ScreenSize().x, Game.ScreenSize().y, 1);
    }
}
