namespace VelmeLia
{
	using UnityEngine;

	/// <summary>
	/// A showroom car that turns about the vertical axis while RotateActive.
	/// </summary>
	public class RotateCar : SceneBehaviour
	{
		/// <summary>Degrees a second.</summary>
		public float speed = 30f;

		public bool RotateActive { get; set; }

		protected override void Update()
		{
			base.Update();

			if(RotateActive)
				SetAngle(transform.eulerAngles.y + speed * Time.deltaTime);
		}

		/// <summary>Sets the yaw, keeping the other angles.</summary>
		public void SetAngle(float angle)
		{
			Vector3 euler = transform.eulerAngles;
			euler.y = angle;
			transform.eulerAngles = euler;
		}

		public void Enable(bool enable)
		{
			enabled = enable;
		}
	}
}
