/*
 * Go starts a coroutine that spawns one copy of textPrefab per character of theString every 0.04
 * seconds, with a backslash adding only a pause. Update keeps all the spawned letters centred on
 * this object, 0.9 units apart, riding a sine wave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextType : MonoBehaviour {

	public GameObject textPrefab;
	public List<GameObject> all;
	public string theString;
	// Use this for initialization
	void Start () {
		all = new List<GameObject> ();
	}
	public void Go()
	{
		StartCoroutine (Say ());
	}
	void Update()
	{
		for (int i = 0; i < all.Count; i++) {
			// Subtracting half the count centres the row: with 4 letters, the x offsets run -1.8,
			// -0.9, 0 and 0.9.
			all [i].transform.position = transform.position + new Vector3 ((float)(0.9 * (i - (float)all.Count / 2)), WaveHeight(i), 0);
		}
	}

	float WaveHeight(int i)
	{
			return 0.3f * Mathf.Sin (5 * Time.realtimeSinceStartup + (float)i / 2.5f);
	}
	IEnumerator Say()
	{
		yield return new WaitForSeconds (0.05f);
		foreach (char letter in theString.ToCharArray()) {
			if (letter == '\\') {
				yield return new WaitForSeconds (0.04f);


			} else {
				GameObject letterObject = Instantiate (textPrefab, transform.position, Quaternion.identity);
				foreach (TextMesh t in letterObject.GetComponentsInChildren<TextMesh> ()) {
					t.text = letter.ToString();
				}
				all.Add (letterObject);
				for (int i = 0; i < all.Count; i++) {
					all [i].transform.position = transform.position + new Vector3 ((float)(0.9 * (i - (float)all.Count / 2)), WaveHeight(i), 0);
				}
				yield return new WaitForSeconds (0.04f);
			}
		}
	}
}
