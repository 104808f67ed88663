/*
 * Fades a full-screen sprite. If fadeIn is set, Start fades in from solid white or black. The
 * static FadeOut starts from transparent, goes toward solid, and loads the given scene once the
 * colour arrives. FadeOut uses the instance stored in Awake and the renderer fetched in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Fade : MonoBehaviour {

	SpriteRenderer s;
	public static Fade f;
	public bool quick;
	public bool black;
	Color desCol;
	static Color whiteFaded = new Color (1, 1, 1, 0);
	static Color blackFaded = Vector4.zero;

	static bool fading;

	public bool fadeIn = false;
	static bool loadingALevel;
	int levelLoading;

	void Awake () {
		f = this;
	}

	public static void FadeOut(int levelToLoad){
		f.s.color = f.black ? blackFaded : whiteFaded;
		f.desCol = f.black ? Color.black : Color.white;
		fading = true;
		loadingALevel = true;
		f.levelLoading = levelToLoad;
	}

	// Use this for initialization
	void Start () {
		s = GetComponent<SpriteRenderer> ();
		loadingALevel = false;
		if (fadeIn) {
			fading = true;
			s.color = black ? Color.black : Color.white;
			desCol = black ? blackFaded : whiteFaded;
		} else {
			fading = false;
			s.color = black ? blackFaded : whiteFaded;
		}
	}

	void FixedUpdate () {
		if (fading) {
			// Each step closes 3% of the gap (6% when quick), which alone never lands exactly on
			// the target.
			s.color += (desCol - s.color) * 0.03f * (quick ? 2 : 1);
			if (Vector4.Distance (s.color, desCol) < 0.03f) {
				fading = false;
				s.color = desCol;
				if (loadingALevel) {
					SceneManager.LoadScene (levelLoading);
				}
			}
		}
	}
}
