using UnityEngine;

public class Wobble : MonoBehaviour {

	float startZ;
	float speed;
	float phase;
	public bool slow;

	// Use this for initialization
	void Start () {
		startZ = transform.rotation.eulerAngles.z;
		speed = Random.Range (0.8f, 1.2f);
		phase = Random.Range (0, 2f * Mathf.PI);
	}
	
	// Update is called once per frame
	void Update () {
		// Swings ±5° around the start angle, and slow cuts both size and speed to 30%.
		transform.rotation = Quaternion.Euler (0, 0, startZ + (slow ? 0.3f : 1) * 5 * Mathf.Sin ((slow ? 0.3f : 1) * Time.time * 10 * speed + phase));
	}
}
