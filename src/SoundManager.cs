/*
 * Plays clips by index with random pitch 0.9 to 1.1, either through the shared AudioSource set up
 * in Awake or through one the caller passes, and eases its volume toward 0.8 each fixed step
 * unless fading out.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    AudioSource a;
    public AudioClip[] clips;
    static SoundManager s;
    bool fadeout;
    const float audioVol = 0.8f;

    private void Awake() {
        s = this;
        a = GetComponent<AudioSource>();
    }

    public static void PlaySound(int id) {
        s.a.pitch = Random.Range(0.9f, 1.1f);
        s.a.PlayOneShot(s.clips[id]);
    }
    public static void PlaySound(int id, AudioSource host) {
        host.pitch = Random.Range(0.9f, 1.1f);
        host.PlayOneShot(s.clips[id]);
    }

    private void FixedUpdate() {
        if (fadeout) {
            a.volume *= 0.95f;
        } else {
            a.volume += (audioVol - a.volume) * 0.05f;
        }
    }
}
