using UnityEngine;

/// <summary>
/// Vector3 is a value type, so these return a changed copy and leave the original untouched.
/// </summary>
public static class Vector3Extensions
{
	public static Vector3 SetX(this Vector3 v, float x)
	{
		v.x = x;
		return v;
	}

	public static Vector3 SetY(this Vector3 v, float y)
	{
		v.y = y;
		return v;
	}
}
