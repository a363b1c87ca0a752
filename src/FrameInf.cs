using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One frame of the player's turn plan: a key frame (skill or move end) with its position, the path points
// drawn up to it and extra data (shipState, targetPos ...).
public class FrameInf
{
	public bool isKeyFrame;
	public enumKeyType keyType;
	public int skillID;
	public Vector3 framePos;
	public ArrayList frames = new ArrayList();
	public Dictionary<string, object> addition = new Dictionary<string, object>();

	public FrameInf(bool isKey, enumKeyType type, Vector3 pos)
	{
		isKeyFrame = isKey;
		keyType = type;
		framePos = pos;
	}
}
