// Stand-in for the Unity engine: audio plays nothing; a source keeps a record of what it played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public float panStereo { get; set; }
		public AudioClip clip { get; set; }
		/// <summary>Every clip played, in order (not a Unity member: the record the host reads).</summary>
		[NonSerialized] public List<AudioClip> played = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null) Debug.LogError("PlayOneShot was called with a null AudioClip.");
			else played.Add(clip);
		}
		public void Play() { if (clip != null) played.Add(clip); }
		public void Stop() { }
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}

	public static class AudioSettings
	{
		public static double dspTime => Engine.realtime;
	}
}
