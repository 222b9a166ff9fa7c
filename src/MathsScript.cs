using UnityEngine;

/// <summary>
/// Static helpers. Angles are in radians.
/// </summary>
public static class MathsScript
{
	/// <summary>
	/// Pitches v about X, then yaws it about Y, as Quaternion.Euler(pitch, yaw, 0) * v does. A
	/// positive yaw turns +Z toward +X; a positive pitch turns +Z toward -Y.
	/// </summary>
	public static Vector3 Vector3Rotate(Vector3 v, float pitch, float yaw)
	{
		float y = v.y * Mathf.Cos(pitch) - v.z * Mathf.Sin(pitch);
		float z = v.y * Mathf.Sin(pitch) + v.z * Mathf.Cos(pitch);
		
		return new Vector3(v.x * Mathf.Cos(yaw) + z * Mathf.Sin(yaw), y, -v.x * Mathf.Sin(yaw) + z * Mathf.Cos(yaw));
	}
	
	/// <summary>
	/// Turns p about origin in the XY plane (screen pixels); z is kept.
	/// </summary>
	public static Vector3 Vector3RotateAroundPointXY(Vector3 p, Vector3 origin, float angle)
	{
		float dx = p.x - origin.x;
		float dy = p.y - origin.y;
		
		return new Vector3(origin.x + dx * Mathf.Cos(angle) - dy * Mathf.Sin(angle), origin.y + dx * Mathf.Sin(angle) + dy * Mathf.Cos(angle), p.z);
	}
	
	public static float DistanceXZ(Vector3 a, Vector3 b)
	{
		return new Vector2(a.x - b.x, a.z - b.z).magnitude;
	}
	
	public static bool IsClose(Vector3 a, Vector3 b, float dist)
	{
		return Vector3.Distance(a, b) < dist;
	}
	
	public static bool IsCloseXZ(Vector3 a, Vector3 b, float dist)
	{
		return DistanceXZ(a, b) < dist;
	}
	
	/// <summary>
	/// Both ends included.
	/// </summary>
	public static bool IsBetween(float v, float min, float max)
	{
		return v >= min && v <= max;
	}
	
	public static bool IsWithinRect(Vector3 pos, Rect r)
	{
		return pos.x >= r.xMin && pos.x <= r.xMax && pos.y >= r.yMin && pos.y <= r.yMax;
	}
	
	/// <summary>
	/// Maps v from inMin..inMax onto outMin..outMax in a straight line, without clamping.
	/// </summary>
	public static float Map(float v, float inMin, float inMax, float outMin, float outMax)
	{
		return outMin + (v - inMin) * (outMax - outMin) / (inMax - inMin);
	}
	
	/// <summary>
	/// Moves c toward its own grey by amount (0 keeps it, 1 is grey); alpha is kept.
	/// </summary>
	public static Color DesaturateColour(Color c, float amount)
	{
		float grey = c.r * 0.299f + c.g * 0.587f + c.b * 0.114f;
		
		return new Color(Mathf.Lerp(c.r, grey, amount), Mathf.Lerp(c.g, grey, amount), Mathf.Lerp(c.b, grey, amount), c.a);
	}
}
