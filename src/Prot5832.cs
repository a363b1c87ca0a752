using UnityEngine;

// 队伍战开始广播 
public class Prot5832 : MonoBehaviour

{



/// <summary>
/// Unity creates MonoBehaviour instances itself rather than through new.
/// </summary>
public Prot5832 ()
{
}

// Use this for initialization
void Start () {
	
}

// Update is called once per frame
void Update () {
	
}

}
