using UnityEngine;

public class Wobble : MonoBehaviour {

	float startZ;
	float rand;
	float rand2;
	public bool slow;

	// Use this for initialization
	void Start () {
		startZ = transform.rotation.eulerAngles.z;
		rand = Random.Range (0.8f, 1.2f);
		rand2 = Random.Range (0, 2f * Mathf.PI);
	}
	
	// Update is called once per frame
	void Update () {
		// Swings ±5° around the start angle, and slow cuts both size and speed to 30%.
		transform.rotation = Quaternion.Euler (0, 0, startZ + (slow ? 0.3f : 1) * 5 * Mathf.Sin ((slow ? 0.3f : 1) * Time.time * 10 * rand + rand2));
	}
}
