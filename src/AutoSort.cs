using UnityEngine;

/// <summary>
/// Also sorts in the editor, so scene view order matches play.
/// </summary>
[ExecuteInEditMode]
public class AutoSort : MonoBehaviour {

	public int mod = 0;
	SpriteRenderer s;

	// Use this for initialization
	void Start () {
		s = GetComponent<SpriteRenderer> ();
		Sort ();
	}

	void Sort() {
		// Higher y draws further back. For example, y = 1.5 gives 60 * -100 = -6000. Each
		// 0.025-unit step is 100 orders, which leaves room for mod.
		s.sortingOrder = Mathf.RoundToInt (transform.position.y * 40) * -100 + mod;
	}
	
	// Update is called once per frame
	void Update () {
		if (s.isVisible) {
			Sort ();
		}
	}
}
