using UnityEngine;

public static class Vector3Extensions
{
	/// <summary>Vector3.Lerp from this vector toward the target.</summary>
	public static Vector3 LerpTowards(this Vector3 from, Vector3 to, float t)
	{
		return Vector3.Lerp(from, to, t);
	}
}
