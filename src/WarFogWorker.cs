using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战争迷雾工作类
/// </summary>
public class WarFogWorker : MonoBehaviour {
    /// <summary>
    /// Base for fog renderers. Lamps are delegates called with this worker from the subclass
    /// Update, spread over frames by _lampPerFrame.
    /// </summary>
    public float _planeWidth;
    public int _resolution;

    public float _FogAlpha;
    public float _blendRate;
    public float _fadeRate;

    public int _lampPerFrame;
    protected List<WarFog.FogUpdateDelegate> _delegats = new List<WarFog.FogUpdateDelegate>();

    /// <summary>
    /// 重建战争迷雾
    /// </summary>
    public virtual void ReBuildFog() {
        
    }

    /// <summary>
    /// 更新指定单位的迷雾
    /// </summary>
    /// <param name="center"> 素敵中心</param>
    /// <param name="radius"> 半径</param>
    public virtual void UpdateEyesight(Vector3 center, float radius) {
        
    }

    /// <summary>
    /// 淡入
    /// </summary>
    /// <param name="time"></param>
	public virtual void FadeIn(float time) {
		
    }

    /// <summary>
    /// 淡出
    /// </summary>
    /// <param name="time"></param>
	public virtual void FadeOut(float time) {
		
    }

    /// <summary>
    /// Duplicates are kept, and each copy runs once per pass.
    /// </summary>
    public void AddLamp(WarFog.FogUpdateDelegate d) {
        _delegats.Add(d);
    }

    public void RemoveLamp(WarFog.FogUpdateDelegate d) {
        // Removes only the first match, so a delegate added twice needs two removals.
        for (int i = 0; i < _delegats.Count; ++i) {
            if( _delegats[i] == d) {
                _delegats.RemoveAt(i);
                break;
            }
        }
    }
}
