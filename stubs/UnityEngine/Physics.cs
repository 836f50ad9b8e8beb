// Stand-in for the Unity engine's physics: plain rigidbodies that move by their velocity each fixed step
// (mass 1, no built-in gravity, no collisions), colliders and wheel colliders whose grounding the host sets.
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		bool kinematic;

		/// <summary>A kinematic body is moved by nothing, and its velocity reads zero.</summary>
		public bool isKinematic
		{
			get { return kinematic; }
			set
			{
				kinematic = value;
				if (value)
					velocity = angularVelocity = Vector3.zero;
			}
		}

		public Vector3 centerOfMass { get; set; }
		public void AddForce(Vector3 force) { velocity += force * 0.02f; }
		public void AddTorque(Vector3 torque) { angularVelocity += torque * 0.02f; }

		/// <summary>Pushes away from the centre, moved down by the upward modifier, less with distance.</summary>
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier)
		{
			Vector3 away = transform.position - (position - Vector3.up * upwardsModifier);
			away.Normalize();
			AddForce(away * force * (1 - Mathf.Clamp01((transform.position - position).magnitude / radius)));
		}
	}

	public class Collider : Component { }
	public class SphereCollider : Collider { }
	public class CharacterController : Collider { }

	public class WheelCollider : Collider
	{
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public bool isGrounded { get; set; }
	}

	public class Collision
	{
		public GameObject gameObject { get; set; }
	}

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { }
	}

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Engine.All<Collider>().Where(c => (c.transform.position - position).magnitude <= radius).ToArray();
		}

		public static bool Raycast(Ray ray, float distance) { return false; }

		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Engine.All<Rigidbody>().ToArray())
				if (!body.isKinematic)
					body.transform.position += body.velocity * dt;
		}
	}

	public class Collider2D : Component { }
	public class BoxCollider2D : Collider2D { }
	public class Rigidbody2D : Component { }
	public class ConstantForce : Component { }
	public class HingeJoint : Component { }
	public class ConfigurableJoint : Component { }
	public class FixedJoint : Component { }
	public class NavMeshAgent : Component { }
}
