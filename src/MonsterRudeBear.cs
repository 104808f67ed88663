/*
 * Plays a fixed, timed animation on the SpriteRenderer, starting from Awake: idle loops alternate
 * with smash sequences, each frame held 0.1–0.25 s, with a sound from AudioTransmitter on smash
 * frame 2. During the last full smash it calls Manager.m.Spam, and after the final repeats it
 * stops the AudioSource and shows the dead sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterRudeBear : MonoBehaviour
{
	SpriteRenderer s;
	AudioTransmitter a;
	
	public Sprite[] idle, smash;
	public Sprite dead;
	
	void SS(Sprite ss)
	{
		s.sprite = ss;
	}
	
	void Awake()
	{
		s = GetComponent<SpriteRenderer>();
		a = GetComponent<AudioTransmitter>();
		
		StartCoroutine(Go());
	}
	
	void MaybeSmash(int i)
	{
		// Only index 2 of a full smash pass plays the sound, so smash needs at least three frames
		// for it to be heard; the repeat loops never call this.
		if (i == 2)
		{
			a.PlayOneShotTruePitch(0);
		}
	}

	IEnumerator Go()
	{
		// idle lol...
		
		//truly ugly code, but who cares
		for (int j = 0; j < 5; j++)
		for (int i = 0; i < idle.Length; i++)
		{
			yield return new WaitForSeconds(0.14f);
			SS(idle[i]);	
		}
		
		//smash
		for (int i = 0; i < smash.Length; i++)
		{
			yield return new WaitForSeconds(0.15f);
			MaybeSmash(i);
			SS(smash[i]);		
		}
			
		//smash repeat
		for (int j = 0; j < 3; j++)
		for (int i = smash.Length - 2; i < smash.Length; i++)
		{
			// Repeat passes cycle only the last two smash frames, so smash needs at least two;
			// three passes here take 6 × 0.15 = 0.9 s.
			yield return new WaitForSeconds(0.15f);
			SS(smash[i]);		
		}
		
		
		
		// idle shorter
		for (int j = 0; j < 7; j++)
		for (int i = 0; i < idle.Length; i++)
		{
			yield return new WaitForSeconds(0.14f);
			SS(idle[i]);	
		}
		
		//smash
		for (int i = 0; i < smash.Length; i++)
		{
			yield return new WaitForSeconds(0.1f);
			MaybeSmash(i);
			SS(smash[i]);		
		}
		yield return new WaitForSeconds(0.15f);
			SS(smash[smash.Length-2]);
		yield return new WaitForSeconds(0.15f);
			SS(smash[smash.Length - 1]);
			
		//smash
		for (int i = 0; i < smash.Length; i++)
		{
			yield return new WaitForSeconds(0.15f);
			MaybeSmash(i);
			SS(smash[i]);		
		}
		yield return new WaitForSeconds(0.15f);
			SS(smash[smash.Length-2]);
		yield return new WaitForSeconds(0.15f);
			SS(smash[smash.Length - 1]);
			
		//smash
		for (int i = 0; i < smash.Length; i++)
		{
			yield return new WaitForSeconds(0.17f);
			MaybeSmash(i);
			SS(smash[i]);		
		}
			
		//smash repeat
		for (int j = 0; j < 5; j++)
		for (int i = smash.Length - 2; i < smash.Length; i++)
		{
			yield return new WaitForSeconds(0.15f);
			SS(smash[i]);		
		}
		
		
		
		// idle longer
		for (int j = 0; j < 5; j++)
		for (int i = 0; i < idle.Length; i++)
		{
			yield return new WaitForSeconds(0.14f);
			SS(idle[i]);	
		}
		
		//smash
		for (int i = 0; i < smash.Length; i++)
		{
			yield return new WaitForSeconds(0.25f);
			// Spam fires on the second-to-last frame, before that step's sound and sprite change.
			if (i == smash.Length-2) Manager.m.Spam();
			MaybeSmash(i);
			SS(smash[i]);		
		}
			
		//smash repeat
		for (int j = 0; j < 14; j++)
		for (int i = smash.Length - 2; i < smash.Length; i++)
		{
			// Fourteen passes of the last two frames hold the pose for 28 × 0.15 = 4.2 s before
			// the sound stops.
			yield return new WaitForSeconds(0.15f);
			SS(smash[i]);		
		}
		
		
		
		
		
		// The coroutine ends here on the dead sprite.
		GetComponent<AudioSource>().Stop();
		
		SS(dead);
	}
}
