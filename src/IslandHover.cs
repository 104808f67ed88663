/*
 * Floats the object up and down by 0.2 units and rocks it by one degree around its start, with a
 * random phase and speed for each instance.
 */
using UnityEngine;

public class IslandHover : MonoBehaviour {

	Vector3 startpos;
	float initialtime;
	float factor;

	// Use this for initialization
	void Start () {
		startpos = transform.position;
		initialtime = Random.Range(0,Mathf.PI * 2 / (0.7f*2));
		factor = Random.Range (0.95f,1.05f);
	}
	
	void FixedUpdate () {
		transform.position = startpos + new Vector3(0,0.2f*Mathf.Sin((Time.time-initialtime)*1.4f*factor),0);
		transform.rotation = Quaternion.Euler (0, 0, 1 * Mathf.Sin ((Time.time-initialtime)*0.7f*factor));
	}
}
