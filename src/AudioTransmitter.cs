/*
 * Plays clips through the required AudioSource, panning stereo by the object's x position and
 * using either a random pitch or pitch 1. When looper is set, a coroutine eases the volume up or
 * down every frame, depending on looping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioTransmitter : MonoBehaviour {

	public AudioClip[] clips;
	AudioSource a;

	public bool randomiseStart;
	public bool looper;
	public bool looping;
	/// <summary>
	/// With instant set, the volume jumps straight to 1 or 0. Otherwise the Loop coroutine, if it
	/// is running, eases the volume there.
	/// </summary>
	public void SetLoop(bool on, bool instant)
	{
		looping = on;
		if (instant) {
			a.volume = on ? 1 : 0;
		}
	}
	void Awake () {
		a = GetComponent<AudioSource> ();
		SetPan ();
		if (randomiseStart) {
			a.pitch = Random.Range (0.85f, 1.15f);
		}
		if (looper) {
			StartCoroutine (Loop ());
		}
	}
	IEnumerator Loop()
	{
		while (true) {
			yield return new WaitForEndOfFrame ();
			SetPan ();
			if (looping) {
				a.volume += (1 - a.volume) * 0.05f;
			} else {
				a.volume *= 0.94f;
			}
		}
	}
	void SetPan()
	{
		a.panStereo = Mathf.Clamp (transform.position.x / 6.0f, -1, 1);
	}
	public void PlayOneShot (AudioClip clip)
	{
		SetPan ();
		a.pitch = Random.Range (0.9f, 1.1f);
		a.PlayOneShot (clip);
	}
	public void PlayOneShot (int clip)
	{
		if (clip >= clips.Length) {
			return;
		}
		SetPan ();
		a.pitch = Random.Range (0.9f, 1.1f);
		a.PlayOneShot (clips [clip]);
	}
	public void PlayOneShotTruePitch (AudioClip clip)
	{
		SetPan ();
		a.pitch = 1;
		a.PlayOneShot (clip);
	}
	public void PlayOneShotTruePitch (int clip)
	{
		SetPan ();
		a.pitch = 1;
		a.PlayOneShot (clips [clip]);
	}
}
