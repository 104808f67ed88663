/*
 * Bobs a sprite in time with the audio DSP clock, writing a sine skew to the material's
 * _HorizontalSkew property and squashing the local scale vertically. toDeath shrinks it away,
 * rightFace mirrors x, and DEAD freezes it.
 */
using UnityEngine;

public class Bob : MonoBehaviour {
	public float xBob = 0.1f, yBob = 0.1f;
	public float freq = 1;
	SpriteRenderer s;
	double initialTime;
	Vector3 baseScale;
	public bool rudeBob;
	public bool wallBob;
	public bool toDeath;
	public bool quarters;
	public bool indepenBob;
	float switcher;
	float des;
	public bool DEAD;
	public bool rightFace;
	public bool enemyBob;

	// Use this for initialization
	void Start () {

		s = GetComponent<SpriteRenderer> ();
		initialTime = AudioSettings.dspTime;
		baseScale = this.transform.localScale;
		des = 1;
		switcher = 1;
		toDeath = false;
		rightFace = true;
	}

	float RightFace ()
	{
		return rightFace ? 1 : -1;
	}

	void FixedUpdate () {
		if (DEAD) {
			return;
		}
		// switcher closes 20% of its gap to des each step, so setting des to 0 on death fades the
		// skew out smoothly.
		switcher += (des - switcher) * 0.2f;
		float oscillation = ((quarters ? 0.5f : 1) * (float)(AudioSettings.dspTime - initialTime) * Mathf.PI * 2.5f)/2;
		float xShift = (switcher) * xBob * Mathf.Sin(oscillation);
		float yShift = yBob * Mathf.Pow(Mathf.Sin(oscillation),2);

		s.material.SetFloat ("_HorizontalSkew",xShift);
		if (toDeath) {
			des = 0;
			baseScale = new Vector3 (baseScale.x * 0.93f, baseScale.y * 0.89f, baseScale.z);
			transform.localScale = new Vector3 (RightFace() * baseScale.x, baseScale.y * 0.9f, baseScale.z);
		} else {
				// baseScale.z acts as the rest size: x and y each close 30% of their gap to it per
				// step.
				baseScale = new Vector3 ((baseScale.x) + ((baseScale.z) - (baseScale.x)) * 0.3f, (baseScale.y) + ((baseScale.z) - (baseScale.y)) * 0.3f, baseScale.z);
				transform.localScale = new Vector3 (RightFace() * baseScale.x, baseScale.y * (1+yBob/2 - yShift), baseScale.z);
		}
	}
}
