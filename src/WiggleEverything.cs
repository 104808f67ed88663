using System.Collections.Generic;
using UnityEngine;

public class WiggleEverything : MonoBehaviour {

	public List<WiggleScript> AllWiggles;
	public static WiggleEverything w;
	byte frames;
	byte secondaryFrames;
	int counter;
	byte secondaryCounter;
	// Use this for initialization
	void Awake () {
		w = this;
		AllWiggles = new List<WiggleScript> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Counts Update calls, so the rate depends on frame rate. Sprites change every 7 calls,
		// materials every 14.
		if (++frames >= 7) {
			frames = 0;
			counter++;
			foreach (WiggleScript s in AllWiggles) {
				if (s.enabled && !s.spesh) {
					// The per-object offset keeps wiggles out of step.
					s.s.sprite = s.sprites [(counter + s.offset) % s.sprites.Length];
				}
			}
		}
		if (++secondaryFrames >= 14) {
			secondaryFrames = 0;
			secondaryCounter++;
			foreach (WiggleScript s in AllWiggles) {
				if (s.enabled && s.spesh) {
					// Assigning a material replaces the texture offset, so it is carried over to
					// keep scrolling. Reading material makes the renderer its own copy, so the
					// previous copy is destroyed.
					Material old = s.m.material;
					Vector2 offset = old.mainTextureOffset;
					s.m.material = s.mats [(secondaryCounter + s.offset) % s.mats.Length];
					s.m.material.mainTextureOffset = offset;
					Destroy (old);
				}
			}
		}
	}
}
