/*
 * Rocks the object ±8 degrees about z at 0.6 Hz; with scaler set, its scale also pulses ±10% at
 * 1.2 Hz around the x scale read in Awake.
 */
using UnityEngine;

public class Rostillation : MonoBehaviour {

	private float baseScale;
	public bool scaler = false;
	public bool flip = false;

	// Use this for initialization
	void Awake () {
		baseScale = transform.localScale.x;
	}

	void FixedUpdate () {
		float f = 0.6f;

		transform.rotation = Quaternion.Euler(0, 0, (flip? 8 : -8) * Mathf.Sin(Time.time * 2 * Mathf.PI * f));
		if (scaler) {
			float s = baseScale * (1 + 0.1f * Mathf.Sin(Time.time * f * 4 * Mathf.PI));
			transform.localScale = new Vector3(s, s, 1);
		}
	}
}
