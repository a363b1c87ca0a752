/*
 * Plain data holder for one player's id, name, ship, level and ready flag.
 */
using UnityEngine;

public class BattlePlayer
{
    public long _playerId = 0;
    public string _nickName;
    public int _shipType = 0;
    public int _shipId = 0;
    public int _level = 0;
    public byte _isReady;
}
