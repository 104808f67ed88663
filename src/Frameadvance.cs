/*
 * Cycles the sprite through frames, advancing one frame every five fixed steps and wrapping to the
 * first after the last.
 */
using UnityEngine;

public class Frameadvance : MonoBehaviour {

	public Sprite[] frames;
	int count;
	int frame;

	// Use this for initialization
	void Start () {
		count = 0;
		frame = 0;
	}
	
	void FixedUpdate () {
		count++;
		if (count >= 5) {
			count = 0;
			frame++;
			if (frame == frames.Length) {
				frame = 0;
			}
			GetComponent<SpriteRenderer> ().sprite = frames [frame];
		}
	}
}
