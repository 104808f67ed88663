/*
 * Keeps a sprite's sorting order at its parent's, or its grandparent's when skip is set, plus mod.
 */
using UnityEngine;

public class SortByParent : MonoBehaviour {

	public int mod = 0;
	SpriteRenderer s;
	SpriteRenderer p;

	// Use this for initialization
	void Start () {
		s = GetComponent<SpriteRenderer> ();
		if (!skip)
			p = transform.parent.GetComponent<SpriteRenderer> ();
		else
			p = transform.parent.parent.GetComponent<SpriteRenderer> ();

		Sort ();
	}

	void Sort() {
		s.sortingOrder = p.sortingOrder + mod;
	}

	public bool skip = false;
	/// <summary>
	/// LateUpdate follows all Updates, so it picks up parent orders set there.
	/// </summary>
	void LateUpdate () {
		if (s.isVisible) {
			Sort ();
		}
	}
}
