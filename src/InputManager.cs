/*
 * Keeps one persistent instance and wraps Rewired player 0 behind static calls; p is set only in
 * the first instance's Awake, so the calls need that Awake to have run.
 */
using UnityEngine;

using Rewired;

public class InputManager : MonoBehaviour
{
	public static InputManager i;
	static Player p;
	void Awake()
	{
		if (i == null)
		{
			i = this;
			DontDestroyOnLoad(this);
			p = ReInput.players.GetPlayer(0);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	public static float GetAxis(string axisName) =>
		p.GetAxisRaw(axisName);
	
	public static bool GetButton(string buttonName) =>
		p.GetButton(buttonName);
		
	public static bool GetButtonDown(string buttonName) =>
		p.GetButtonDown(buttonName);
		

	public static bool GetButtonUp(string buttonName) =>
		p.GetButtonUp(buttonName);
		
}
