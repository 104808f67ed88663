/*
 * Freezes game time for a few frames and shakes the camera. Sleep stores the old time scale in
 * static fields and sets it to zero; Update on a live instance counts the frames down and then
 * restores it.
 */
using UnityEngine;
using System.Collections;

public class Vlambeer : MonoBehaviour {
	
	public static void Sleep(int Frames) {
		// Ignored while frozen; Sleep(3) restores time on the third Update after the call.
		if (!asleep) {
			asleep = true;
			timescaletemp = Time.timeScale;
			frames = Frames;
			Time.timeScale = 0;
		}
	}

	static IEnumerator GoSleep(float s) {
		asleep = true;
		timescaletemp = Time.timeScale;
		Time.timeScale = 0;
		yield return new WaitForSeconds (s);
		asleep = false;
	}

	static bool asleep = false;
	static int frames = 0;
	static Vlambeer vlambeer;

	float vibrationtime;
	float vibrationfactor;
	static float timescaletemp;

	public static void Screenshake(Vector3 position, float magnitude, bool onAVibeTing) {

		Vector2 dir = (position - Cam.t.transform.position).normalized;

		float dist = (position - Cam.t.transform.position).magnitude;

		if (dist < 20) {
			// Normalised tilt plus 3 degrees per unit of magnitude toward dir.x's side, clamped to
			// ±6: tilt 0 and magnitude 1 give 3.
			float rot = Mathf.Clamp ((Cam.t.rotation.eulerAngles.z + 180) % 360 - 180 + (((dir.x > 0? 1 : -1) * magnitude * 3 + 180) % 360 - 180), -6, 6);

			Cam.t.rotation = Quaternion.Euler (new Vector3 (0, 0, rot));
		}
		if (dist < 2) {
			Cam.t.position -= (Vector3)dir * magnitude;
		}
	}

	void Update () {
		// Counts the frames of a Sleep down, then wakes time again.
		if (asleep && --frames <= 0) {
			Time.timeScale = timescaletemp;
			asleep = false;
		}
	}

	// Use this for initialization
	void Start () {
		vlambeer = this;
		vibrationtime = Time.time;
	}
}
