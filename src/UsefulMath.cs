using System.Collections;
using UnityEngine;

// Small helpers of the game: angles, 2D lines, path timing, colours, time and name checks.
public static class UsefulMath
{
	// Signed angle (degrees) from dirA to dirB seen around axis.
	public static float angleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
	{
		Vector3 n = axis.normalized;
		dirA = dirA - n * Vector3.Dot(dirA, n);
		dirB = dirB - n * Vector3.Dot(dirB, n);
		if(dirA.sqrMagnitude < 1e-12f || dirB.sqrMagnitude < 1e-12f)
			return 0f;
		float sin = Vector3.Dot(n, Vector3.Cross(dirA, dirB));
		float cos = Vector3.Dot(dirA, dirB);
		return Mathf.Atan2(sin, cos) * Mathf.Rad2Deg;
	}

	// Where a ship is after time seconds on a path of Vector3 points, moving at moveSpeed and turning at
	// rotateSpeed degrees a second at each corner.
	public static Vector3 CalcNeedTimeToPoint(ArrayList points, float moveSpeed, float rotateSpeed, float time)
	{
		if(points == null || points.Count == 0)
			return Vector3.zero;
		Vector3 pos = (Vector3)points[0];
		Vector3 lastDir = Vector3.zero;
		for(int i = 1; i < points.Count; i++) {
			Vector3 next = (Vector3)points[i];
			Vector3 dir = next - pos;
			float dist = dir.magnitude;
			if(dist <= 0f)
				continue;
			if(lastDir != Vector3.zero && rotateSpeed > 0f) {
				time -= Mathf.Abs(angleAroundAxis(lastDir, dir, Vector3.up)) / rotateSpeed;
				if(time <= 0f)
					return pos;
			}
			float need = moveSpeed > 0f ? dist / moveSpeed : float.MaxValue;
			if(time < need)
				return pos + dir * (time * moveSpeed / dist);
			time -= need;
			pos = next;
			lastDir = dir;
		}
		return pos;
	}

	public static Color color256(int r, int g, int b, float a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	// part as a whole-number percentage of total.
	public static int countPercent(float part, float total)
	{
		if(total == 0f)
			return 0;
		return Mathf.RoundToInt(part / total * 100f);
	}

	// Milliseconds as "mm:ss", or "h:mm:ss" from an hour on.
	public static string getTime(long ms)
	{
		if(ms < 0)
			ms = 0;
		long s = ms / 1000;
		long h = s / 3600;
		long m = (s / 60) % 60;
		s = s % 60;
		if(h > 0)
			return h + ":" + m.ToString("00") + ":" + s.ToString("00");
		return m.ToString("00") + ":" + s.ToString("00");
	}

	// The line through p1 and p2 as A*x + B*y + C = 0.
	public static XYline makeLine(Vector2 p1, Vector2 p2)
	{
		XYline l;
		l.A = (double)p2.y - p1.y;
		l.B = (double)p1.x - p2.x;
		l.C = (double)p2.x * p1.y - (double)p1.x * p2.y;
		return l;
	}

	// Intersection of two lines: 1 and the point, or 0 where they are parallel.
	public static int inter_ll(XYline l1, XYline l2, out Vector2 p)
	{
		double d = l1.A * l2.B - l2.A * l1.B;
		if(System.Math.Abs(d) < 1e-12) {
			p = Vector2.zero;
			return 0;
		}
		p = new Vector2((float)((l1.B * l2.C - l2.B * l1.C) / d), (float)((l2.A * l1.C - l1.A * l2.C) / d));
		return 1;
	}

	// The point of the plane under a screen point, seen through cam.
	public static Vector3 ScreenPointToWorldPointOnPlane(Vector3 screenPoint, Plane plane, Camera cam)
	{
		Ray ray = cam.ScreenPointToRay(screenPoint);
		float dist;
		if(!plane.Raycast(ray, out dist))
			return ray.origin;
		return ray.GetPoint(dist);
	}

	// A name of minLen..maxLen characters, letters (any script), digits and '_' only.
	public static bool VerifyName(string name, int minLen, int maxLen)
	{
		if(name == null || name.Length < minLen || name.Length > maxLen)
			return false;
		foreach(char c in name) {
			if(!char.IsLetterOrDigit(c) && c != '_')
				return false;
		}
		return true;
	}

	// The name's width in letters, wide (non-ASCII) ones counting two, is within minLen..maxLen.
	public static bool WordsLen(string name, int minLen, int maxLen)
	{
		if(name == null)
			return false;
		int len = 0;
		foreach(char c in name)
			len += c > 127 ? 2 : 1;
		return len >= minLen && len <= maxLen;
	}
}
