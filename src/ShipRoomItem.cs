/*
 * Holds one ship slot: its object, id, owned flag and matching protocol record.
 */
using UnityEngine;

public class ShipRoomItem
{
    /// <summary>
    /// 飞机容器
    /// </summary>
    public GameObject _gameObject;
    public int _shipId;
    public bool _own;
    //未拥有飞机信息
    public sProt5109List _shipBaseInfo;
    
    //已拥有的飞机信息
    public sProt6003Item _storeShipInfo;
}
