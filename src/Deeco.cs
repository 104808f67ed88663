/*
 * Plays clips through a static AudioSource. Calls need this Awake to have run, and the last
 * instance to wake provides both the source and the clips.
 */
using UnityEngine;

public class Deeco : MonoBehaviour
{
    public static Deeco d;
    static AudioSource a;
    public AudioClip[] clips;
    void Awake()
    {
        d = this;
        a = GetComponent<AudioSource>();
    }

    public static void PlayOneShotRandPitch(int id)
    {
        a.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
        a.PlayOneShot(d.clips[id]);
        
    }
    public static void PlayOneShot(int id)
    {
        a.pitch = 1f;
        a.PlayOneShot(d.clips[id]);
    }
}
