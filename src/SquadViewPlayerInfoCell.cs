/*
 * Holds one member row's labels and buttons. Each OnClick method passes the row's _rel id text to
 * the matching callback, and a null callback turns that action off.
 */
using UnityEngine;

public class SquadViewPlayerInfoCell : OWTableViewCell {

    public GameObject _icon;
    public UILabel _label0;
    public UILabel _label1;
    public UILabel _label2;

    /// <summary>
    /// Set in code for each row, so it is kept out of the inspector.
    /// </summary>
    [HideInInspector]
    public string _rel;
    public OnEventWithStr _EventChat;
    public OnEventWithStr _EventDelete;
    public OnEventWithStr _EventInfo;

    public UIImageButton _butChat;
    public UIImageButton _butDelete;
    public UIImageButton _butInfo;

    private void OnClickChat()
    {
        Debug.Log("chat");
        if (_EventChat != null)
        {
            _EventChat(_rel);
        }
    }

    private void OnClickDelete()
    {
        Debug.Log("delete");
        if (_EventDelete != null)
        {
            _EventDelete(_rel);
        }
    }

    private void OnClickInfo()
    {
        Debug.Log("info");
        if (_EventInfo != null)
        {
            _EventInfo(_rel);
        }
    }
}
