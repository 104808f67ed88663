using UnityEngine;

/// <summary>
/// The window the game sits in on the desktop: hands the colliders under the cursor to the mouse
/// controller each frame, pings as prompts appear and mutes the game for the crash screen.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class TransparentWindow : MonoBehaviour
{
	public static TransparentWindow t;
	public AudioClip ping;
	AudioSource a;
	
	void Awake()
	{
		t = this;
		a = GetComponent<AudioSource>();
	}
	
	void Update()
	{
		RaycastHit2D[] hits = Physics2D.RaycastAll(Cam.c.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		MouseController.mc.Tick(hits);
	}
	
	public void PING()
	{
		a.PlayOneShot(ping);
	}
	
	/// <summary>
	/// Windows 7 pauses the listener until Unmute; elsewhere the volume drops to 0 and Manager
	/// restores it.
	/// </summary>
	public void BSOD(bool win7)
	{
		if (win7)
			AudioListener.pause = true;
		else
			AudioListener.volume = 0;
	}
	
	public void Unmute()
	{
		AudioListener.pause = false;
	}
}
