/*
 * Switches a sprite between walking and idle animations, based on speed averaged over the last
 * five fixed steps and measured from the change in position since the previous step.
 */
using System.Collections.Generic;
using UnityEngine;

public class Frames : MonoBehaviour {

	public Sprite[] walking, idle;
	Sprite[] currentFrames;
	SpriteRenderer s;
	byte frame;
	byte counter;
	Vector2 prevPos;
	// Use this for initialization
	void Start () {
		s = GetComponent<SpriteRenderer> ();
		floatingPointAverageVelocity = new List<float> ();
		for (int i = 0; i < 5; i++) {
			floatingPointAverageVelocity.Add (0);
		}
	}
	List<float> floatingPointAverageVelocity;
	
	void FixedUpdate () {
		float vel = (prevPos - (Vector2)transform.position).magnitude / Time.fixedDeltaTime;
		floatingPointAverageVelocity.RemoveAt (0);
		floatingPointAverageVelocity.Add(vel);

		float avgv = 0;
		foreach (float vv in floatingPointAverageVelocity) {
			avgv += vv;
		}
		avgv /= floatingPointAverageVelocity.Count;

		if (avgv > 1) {
			currentFrames = walking;
			// The walking frame delay shrinks with speed: at an average of 4, the threshold is
			// 14/2/2 = 3.5, so each frame lasts four steps.
			if (++counter > (14.0f/Mathf.Pow(Mathf.Max(0.1f,avgv), 0.5f))/2) {
				counter = 0;
				frame++;
			}
		} else {
			if (++counter >= 4) {
				counter = 0;
				frame++;
			}
			currentFrames = idle;
		}
		// Resets frame when the sequence switches to a shorter one.
		if (frame >= currentFrames.Length) {
			frame = 0;
		}
		s.sprite = currentFrames [frame];
		prevPos = transform.position;
	}
}
