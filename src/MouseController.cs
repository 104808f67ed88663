/*
 * Turns the left mouse button and raycast hits into clicks and drags. Tick compares this frame's
 * button with the last one. On a fresh press it clicks the first UIButton hit, or else gives
 * control to every MouseControllable hit. On release it ends control of the objects it recorded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MouseController : MonoBehaviour
{
	[System.Flags]
	private enum MouseState
	{
		off = 0b00,
		up = 0b01,
		down = 0b10,
		held = 0b11
	}
	
	int state;
	
	bool caught;
	Vector3 startPoint;
	Vector3 anchor;
	
	Camera main;
	
	public static MouseController mc;
	
	void Awake()
	{
		mc = this;
	}

	// Start is called before the first frame update
	void Start()
	{
		main = Camera.main;
		
		caught = false;
	}
	
	bool mouseDown;
	
	List<MouseControllable> beingControlled;
	
	public void Tick(RaycastHit2D[] hits)
	{
		MouseState mouseState = MouseState.off;
		
		bool lastMouseState = mouseDown;
		mouseDown = Input.GetMouseButton(0);
		
		// Pressed now adds 1 and pressed last frame adds 2: a fresh press gives 1 (up), a release
		// gives 2 (down), and holding gives 3 (held).
		if (mouseDown)
			mouseState += (int) MouseState.up;
		
		if (lastMouseState)
			mouseState += (int) MouseState.down;
			
			
		
		if (hits.Length > 0)
		{
			var colliders = hits.Select(x => x.collider).ToList();
			
			var buttons = new List<UIButton>();
			var mouseControllables = new List<MouseControllable>();
			
			foreach(var coll in colliders)
			{
				// Each collider is checked through GC for a UIButton and a MouseControllable.
				buttons.AddIfNotNull(coll.GC<UIButton>());
				mouseControllables.AddIfNotNull(coll.GC<MouseControllable>());
			}
				
			if (mouseState == MouseState.up)
			{
				// Recorded even when a button takes the click, so those objects still get
				// Control(false) on release.
				beingControlled = new List<MouseControllable>(mouseControllables);
				
				if (buttons.Count > 0)
				{
					buttons[0].Click();
				}
				else
				{
					mouseControllables.ForEach(x => x.Control(true));
				}
			}
		}
		
		// Checked outside the hits test, so releasing over empty space still ends the drag.
		if (beingControlled != null)
		if (beingControlled.Count > 0)
		{
			if (mouseState == MouseState.down)
			{
				beingControlled.ForEach(x => x.Control(false));
			}
		}
	}
}
