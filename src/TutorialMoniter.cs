/*
 * Forwards tutorial steps to the game only during the first run, which is detected by a
 * FirstTurorial preference that defaults to 1 and is set to 0 on Start.
 */
using UnityEngine;

public class TutorialMoniter : MonoBehaviour
{
    bool _firstTime;

    void Start()
    {
        _firstTime = false;

        if (PlayerPrefs.GetInt("FirstTurorial", 1) == 1)
        {
            PlayerPrefs.SetInt("FirstTurorial", 0);
            _firstTime = true;
        }
    }

    public void Record(int i)
    {
        if (_firstTime)
        {
            Game.getGame().setCurFirstToturialStep(i);
        }
    }
}
