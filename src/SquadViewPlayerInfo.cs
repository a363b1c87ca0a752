/*
 * Acts as the delegate that feeds the squad member list into an OWTableView. Init stores the list,
 * loads the cell prefab once and reloads the table, and configCellAtIndex builds one cell per
 * member. Each cell's buttons point back to this component's Event methods, which relay the member
 * id text to the handlers given to Init. The local player, the leader, offline members and
 * kickable members get different colours, buttons and callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class SquadViewPlayerInfo : MonoBehaviour, OWTableViewDelegate {

    public OWTableView _tableView;
    private GameObject _cellPrefab;

    private List<WSSquadPlayerInfo> _list;

    private OnEventWithStr _EventChat;
    private OnEventWithStr _EventDelete;
    private OnEventWithStr _EventInfo;


    public void Init(List<WSSquadPlayerInfo> list,
        OnEventWithStr eventChat, OnEventWithStr eventDelete, OnEventWithStr eventInfo)
    {
        _list = list;
        if (_cellPrefab == null)
        {
            _cellPrefab = (GameObject)Resources.Load("UI/SquadView/SquadViewPlayerInfoCell");
        }

        _tableView.setDelegate(this);
        _tableView.reloadData();

        // These are set after reloadData, which works because cells hold this component's relay
        // methods, and those read the fields only when a button is clicked.
        _EventChat = eventChat;
        _EventDelete = eventDelete;
        _EventInfo = eventInfo;
    }

    #region OWTableViewDelegate

    public int numberOfCellInTableView(UITable table)
    {
        // Returns 0 before Init and for any table other than this view's own.
        if (_list == null) return 0;

        if (_tableView.table == table)
        {
            return _list.Count;
        }
        return 0;
    }

    public OWTableViewCell configCellAtIndex(UITable table, int index)
    {
        // index comes from the table and has to stay below _list.Count.
        WSSquadPlayerInfo info = _list[index];
        GameObject obj = NGUITools.AddChild(table.gameObject, _cellPrefab);
        SquadViewPlayerInfoCell cell = obj.GetComponent<SquadViewPlayerInfoCell>();

        // The id is stored as text; SquadView parses it back with long.Parse.
        cell._rel = info._playId.ToString();//信息参数

        cell._label0.text = info._nickName;
        cell._label1.text = info._warWeekVictoryNum + "-" + info._warWeekDefeatNum;
        cell._label2.text = info._subWeekVictoryNum + "-" + info._subWeekDefeatNum;

        // On the local player's own row, the info button works, chat is greyed out and delete is
        // hidden, so players cannot chat with or kick themselves; the leader icon shows when the
        // local player leads.
        if (info._playId == Game.getGame()._wsPlayerInfo._playId)
        {
            cell._label0.color = Game._cYellow;
            cell._label1.color = Game._cYellow;
            cell._label2.color = Game._cYellow;

            cell._butInfo.collider.enabled = true;
            cell._butInfo.setImageName("Button_Detailfocus1", "Button_Detailfocus2");
            cell._EventInfo = EventInfo;

            cell._butChat.collider.enabled = false;
            cell._butChat.setImageName("Button_ChatGrey", "Button_ChatGrey");
            cell._EventChat = null;

            cell._butDelete.gameObject.SetActiveRecursively(false);
            cell._EventDelete = null;
            
            //队长标志
            if (Game.getGame()._wsSquadInfo.IsMyLeader())
            {
                cell._icon.SetActiveRecursively(true);
            }
            else
            {
                cell._icon.SetActiveRecursively(false);
            }
        }
        else
        {
            cell._butInfo.collider.enabled = true;
            cell._butInfo.setImageName("Button_Detailfocus1", "Button_Detailfocus2");
            cell._EventInfo = EventInfo;
            
            //队长标志
            if(Game.getGame()._wsSquadInfo._leaderId == info._playId)
            {
                cell._icon.SetActiveRecursively(true);
            }
            else
            {
                cell._icon.SetActiveRecursively(false);
            }

            // Only the offline state greys the row and disables chat; every other state turns chat
            // on.
            switch (info._state)
            {
                case PlayerGameState.PLAYER_GAME_STATE_NOT_ONLINE:
                    cell._label0.color = Game._cGray;
                    cell._label1.color = Game._cGray;
                    cell._label2.color = Game._cGray;
                    cell._butChat.collider.enabled = false;
                    cell._butChat.setImageName("Button_ChatGrey", "Button_ChatGrey");
                    cell._EventChat = null;
                    break;
                default:
                    cell._label0.color = Game._cYellowWhite;
                    cell._label1.color = Game._cYellow;
                    cell._label2.color = Game._cYellow;
                    cell._butChat.collider.enabled = true;
                    cell._butChat.setImageName("Button_Chat1", "Button_Chat2");
                    cell._EventChat = EventChat;
                    break;
            }
            //队长踢人
            if (Game.getGame()._wsSquadInfo.IsMyLeader())
            {
                cell._butDelete.gameObject.SetActiveRecursively(true);
                cell._EventDelete = EventDelete;
            }
            else
            {
                cell._butDelete.gameObject.SetActiveRecursively(false);
                cell._EventDelete = null;
            }
        }
        return cell;
    }
    #endregion

    public void EventChat(string rel)
    {
        // If Init was given a null handler, the click is ignored.
        if (_EventChat != null)
        {
            _EventChat(rel);
        }
    }

    public void EventDelete(string rel)
    {
        if (_EventDelete != null)
        {
            _EventDelete(rel);
        }
    }

    public void EventInfo(string rel)
    {
        if (_EventInfo != null)
        {
            _EventInfo(rel);
        }
    }
}
