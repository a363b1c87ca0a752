// Stand-in for NGUI 2.x UIPanel: groups widgets and clips them to clipRange (centre x, y; size z, w).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public enum Clipping { None, HardClip, AlphaClip, SoftClip }

	public Clipping clipping = Clipping.None;
	public Vector4 clipRange = Vector4.zero;
}
