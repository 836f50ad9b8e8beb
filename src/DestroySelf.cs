using UnityEngine;

/// <summary>
/// Destroys its GameObject once Timer seconds have passed.
/// </summary>
public class DestroySelf : MonoBehaviour {
	public float Timer = 20.0f;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Timer -= Time.deltaTime;
		if (Timer < 0.0f)
			GameObject.Destroy(this.gameObject);
	}
}
