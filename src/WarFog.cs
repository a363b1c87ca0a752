/*
 * Only declares the delegate type through which lamps are called with the fog worker.
 */
using UnityEngine;

//战争迷雾: 视野灯(WarFogLamp)按此委托向迷雾(WarFogWorker)报告视野
public class WarFog : MonoBehaviour
{
	public delegate void FogUpdateDelegate(WarFogWorker worker);
}
