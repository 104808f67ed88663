/*
 * Registers itself in the shared WiggleEverything list, which flips its sprite or material. offset
 * gives each instance a random starting frame.
 */
using UnityEngine;

public class WiggleScript : MonoBehaviour {

	public Sprite[] sprites;
	public Material[] mats;
	public SpriteRenderer s;
	public MeshRenderer m;

	public int offset;
	public bool spesh;
	// Use this for initialization
	void Start () {
		s = GetComponent<SpriteRenderer> ();
		WiggleEverything.w.AllWiggles.Add (this);
		offset = Random.Range (0, sprites.Length);
	}
}
