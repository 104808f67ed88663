/*
 * Runs the title screen as a small state machine in done: the next build-index scene preloads at
 * Start with activation held, input after half a second starts a fade, and activation follows a
 * short wait.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleStuff : MonoBehaviour {

	private const float waitTimeAfterFade = 0.3f;

	private float bootTime;
	private byte done;
	private AsyncOperation a;

	public SpriteRenderer fade;
	private AudioSource music;

	// Use this for initialization
	void Start () {
		bootTime = Time.time;
		done = 0;
		a = SceneManager.LoadSceneAsync (SceneManager.GetActiveScene ().buildIndex + 1);
		a.allowSceneActivation = false;
		fade.color = new Color (0, 0, 0, 0);
		music = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		switch(done) {

		case 0:
			if (Input.GetMouseButtonDown (0) || InputManager.GetButtonDown ("A")) {
				if (Time.time - bootTime > 0.5f) {
					done = 1;
				}
			}
			break;
		case 1:

			music.volume *= 0.9f;
			// Closes 4% of the remaining gap to black each frame, so alpha passes 0.9 after 57
			// frames.
			fade.color += (Color.black - fade.color) * 0.04f;

			if(fade.color.a > 0.9f) {
				fade.color = Color.black;
				music.volume = 0;
				done = 2;
				bootTime = Time.time;
			}

			break;
		case 2:
			if (Time.time - bootTime > waitTimeAfterFade) {
				a.allowSceneActivation = true;
				done = 3;
			}
			break;
		}
	}
}
