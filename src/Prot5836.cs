using UnityEngine;

/// <summary>
/// Has no parse method, and both Unity callbacks are empty.
/// </summary>
public class Prot5836 : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
