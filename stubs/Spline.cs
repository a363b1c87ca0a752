// Stand-in for the SuperSplines-style spline package: Spline (Hermite, Bezier, B-spline through child nodes), SplineControlNode, SplineMesh.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
	public enum InterpolationMode { Hermite, Bezier, BSpline, Linear }
	public enum UpdateMode { DontUpdate, EveryFrame }

	public InterpolationMode interpolationMode = InterpolationMode.Hermite;
	public UpdateMode updateMode = UpdateMode.DontUpdate;
	// The nodes; when empty, the SplineControlNode objects under the spline, in hierarchy order.
	public Transform[] splineNodesTransform = new Transform[0];
	public bool SceneChanged;
	public bool SceneChangedMouseUp;

	// Node positions as last read by UpdateSplineNodes, and the length up to each segment's end.
	Vector3[] mPoints = new Vector3[0];
	float[] mLengths = new float[0];
	bool mRead = false;

	void Update()
	{
		if (updateMode != UpdateMode.DontUpdate) UpdateSplineNodes();
	}

	// Reads the nodes' world positions and measures the segments.
	public void UpdateSplineNodes()
	{
		mRead = true;
		List<Vector3> points = new List<Vector3>();
		bool given = splineNodesTransform != null && splineNodesTransform.Length > 0;
		if (given)
		{
			foreach (Transform t in splineNodesTransform)
				if (t != null) points.Add(t.position);
		}
		else
		{
			foreach (SplineControlNode n in GetComponentsInChildren<SplineControlNode>())
				points.Add(n.transform.position);
		}
		mPoints = points.ToArray();

		int segments = SegmentCount();
		mLengths = new float[segments];
		float total = 0f;
		for (int s = 0; s < segments; s++)
		{
			Vector3 prev = Segment(s, 0f);
			for (int k = 1; k <= 16; k++)
			{
				Vector3 p = Segment(s, k / 16f);
				total += Vector3.Distance(prev, p);
				prev = p;
			}
			mLengths[s] = total;
		}
	}

	public float Length
	{
		get
		{
			if (!mRead) UpdateSplineNodes();
			return mLengths.Length > 0 ? mLengths[mLengths.Length - 1] : 0f;
		}
	}

	// The point at param (0..1 along the spline's length); zero without nodes.
	public Vector3 GetPositionOnSpline(float param)
	{
		if (!mRead) UpdateSplineNodes();
		if (mPoints.Length == 0) return Vector3.zero;
		if (mPoints.Length == 1) return mPoints[0];
		int segments = mLengths.Length;
		float total = mLengths[segments - 1];
		float target = Mathf.Clamp01(param) * total;
		int s = 0;
		while (s < segments - 1 && mLengths[s] < target) s++;
		float begin = s == 0 ? 0f : mLengths[s - 1];
		float span = mLengths[s] - begin;
		float u = span > 0f ? (target - begin) / span : 0f;
		return Segment(s, Mathf.Clamp01(u));
	}

	int SegmentCount()
	{
		int n = mPoints.Length;
		if (n < 2) return 0;
		if (interpolationMode == InterpolationMode.Bezier) return (n - 1 + 2) / 3;
		return n - 1;
	}

	Vector3 P(int i) { return mPoints[Mathf.Clamp(i, 0, mPoints.Length - 1)]; }

	// Point u (0..1) of segment s.
	Vector3 Segment(int s, float u)
	{
		float u2 = u * u, u3 = u2 * u;
		switch (interpolationMode)
		{
			case InterpolationMode.Bezier:
			{
				// Cubic pieces sharing end nodes: 0-1-2-3, 3-4-5-6 ...
				Vector3 p0 = P(s * 3), p1 = P(s * 3 + 1), p2 = P(s * 3 + 2), p3 = P(s * 3 + 3);
				float v = 1f - u;
				return p0 * (v * v * v) + p1 * (3f * v * v * u) + p2 * (3f * v * u2) + p3 * u3;
			}
			case InterpolationMode.BSpline:
			{
				// Uniform cubic B-spline over nodes s-1 .. s+2 (end nodes repeated).
				Vector3 p0 = P(s - 1), p1 = P(s), p2 = P(s + 1), p3 = P(s + 2);
				return (p0 * ((1f - u) * (1f - u) * (1f - u)) + p1 * (3f * u3 - 6f * u2 + 4f)
					+ p2 * (-3f * u3 + 3f * u2 + 3f * u + 1f) + p3 * u3) / 6f;
			}
			case InterpolationMode.Linear:
				return P(s) + (P(s + 1) - P(s)) * u;
			default:
			{
				// Hermite with Catmull-Rom tangents; through every node.
				Vector3 p0 = P(s), p1 = P(s + 1);
				Vector3 m0 = (P(s + 1) - P(s - 1)) * 0.5f, m1 = (P(s + 2) - P(s)) * 0.5f;
				return p0 * (2f * u3 - 3f * u2 + 1f) + m0 * (u3 - 2f * u2 + u) + p1 * (-2f * u3 + 3f * u2) + m1 * (u3 - u2);
			}
		}
	}
}

public class SplineControlNode : MonoBehaviour
{
	public Transform GetTransform { get { return transform; } }
}

// A mesh made by repeating baseMesh segmentCount times along the spline (scaled across by xyScale).
public class SplineMesh : MonoBehaviour
{
	public Spline spline;
	public Mesh baseMesh;
	public int segmentCount = 50;
	public Vector2 uvScale = Vector2.one;
	public Vector2 xyScale = Vector2.one;

	public void UpdateMesh()
	{
		if (spline == null || baseMesh == null || segmentCount <= 0) return;
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null) filter = gameObject.AddComponent<MeshFilter>();
		Vector3[] baseVerts = baseMesh.vertices;
		int[] baseTris = baseMesh.triangles;
		if (baseVerts == null || baseVerts.Length == 0) return;

		float minZ = float.MaxValue, maxZ = float.MinValue;
		foreach (Vector3 v in baseVerts)
		{
			minZ = Mathf.Min(minZ, v.z);
			maxZ = Mathf.Max(maxZ, v.z);
		}
		float depth = maxZ > minZ ? maxZ - minZ : 1f;

		Vector3[] verts = new Vector3[baseVerts.Length * segmentCount];
		int[] tris = new int[(baseTris == null ? 0 : baseTris.Length) * segmentCount];
		for (int s = 0; s < segmentCount; s++)
		{
			for (int i = 0; i < baseVerts.Length; i++)
			{
				Vector3 v = baseVerts[i];
				float t = (s + (v.z - minZ) / depth) / segmentCount;
				Vector3 pos = spline.GetPositionOnSpline(t);
				Vector3 ahead = spline.GetPositionOnSpline(Mathf.Min(1f, t + 0.001f)) - spline.GetPositionOnSpline(Mathf.Max(0f, t - 0.001f));
				Vector3 side = Vector3.Cross(Vector3.up, ahead).normalized;
				verts[s * baseVerts.Length + i] = transform.InverseTransformPoint(pos + side * (v.x * xyScale.x) + Vector3.up * (v.y * xyScale.y));
			}
			for (int i = 0; baseTris != null && i < baseTris.Length; i++)
				tris[s * baseTris.Length + i] = baseTris[i] + s * baseVerts.Length;
		}
		Mesh mesh = new Mesh();
		mesh.vertices = verts;
		mesh.triangles = tris;
		mesh.RecalculateNormals();
		filter.mesh = mesh;
	}
}
