/*
 * On start, applies one explosion force, with upward modifier 3, to each collider on layer 10
 * within radius of this object.
 */
using UnityEngine;

public class ExplosionForce : MonoBehaviour {
	public float radius = 5.0f;
	public float power = 10.0f;
	// Use this for initialization
	void Start () {
		Vector3 explosionPos = this.transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
		foreach (Collider hit in colliders) {
				if (hit.gameObject.layer == 10)
					hit.rigidbody.AddExplosionForce (power, explosionPos, radius, 3.0f);			    
		}
	}
}
