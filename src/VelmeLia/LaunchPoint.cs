namespace VelmeLia
{
	using UnityEngine;

	/// <summary>
	/// Where a level's race starts: its sky, its light and the launch push.
	/// </summary>
	public class LaunchPoint : MonoBehaviour
	{
		public Material skyBoxMaterial;
		public Color ambientColor;
		public Vector3 launchDirection;
		public float launchSpeed;
	}
}
