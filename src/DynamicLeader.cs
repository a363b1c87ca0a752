/*
 * RebuildMesh sums the length of _path, then places a vertex on each side of every point at half
 * the width. Points within _headLength of the end get double width and the last point gets zero
 * width, which draws the arrow head.
 */
using UnityEngine;

//航线箭头: 沿路径点的带状网格, 末端_headLength长的一段是箭头
public class DynamicLeader : MonoBehaviour
{
	public Vector3[] _path = new Vector3[0];
	public float _headLength = 4f;
	public float width = 1f;

	[HideInInspector]
	public Vector3[] vertices = new Vector3[0];
	[HideInInspector]
	public float length;

	public void Clear()
	{
		_path = new Vector3[0];
		RebuildMesh();
	}

	//每个路径点左右各一个顶点; 箭头段宽度加倍
	public void RebuildMesh()
	{
		int n = _path == null ? 0 : _path.Length;
		length = 0;
		for (int i = 1; i < n; i++)
		{
			length += Vector3.Distance(_path[i - 1], _path[i]);
		}
		if (n < 2)
		{
			vertices = new Vector3[0];
			return;
		}
		vertices = new Vector3[n * 2];
		float walked = 0;
		for (int i = 0; i < n; i++)
		{
			// The last point reuses the previous segment's direction; y is flattened so the width
			// lies on the ground plane.
			Vector3 dir = i < n - 1 ? _path[i + 1] - _path[i] : _path[i] - _path[i - 1];
			dir.y = 0;
			Vector3 side = Vector3.Cross(Vector3.up, dir.normalized);
			if (i > 0)
			{
				walked += Vector3.Distance(_path[i - 1], _path[i]);
			}
			float w = (length - walked) <= _headLength && i < n - 1 ? width * 2 : width;
			if (i == n - 1)
			{
				w = 0;
			}
			vertices[i * 2] = _path[i] - side * w * 0.5f;
			vertices[i * 2 + 1] = _path[i] + side * w * 0.5f;
		}
	}
}
