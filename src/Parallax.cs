using UnityEngine;

public class Parallax : MonoBehaviour {

	MeshRenderer r;
	public float factor;

	// Use this for initialization
	void Start () {
		r = GetComponent<MeshRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Offset is zero at camera x 237.5. % 1 keeps it between -1 and 1.
		r.material.mainTextureOffset = new Vector2 (factor/100 * (Cam.t.position.x - 237.5f) % 1, 0);
	}
}
