/*
 * Lets an object be dragged with the mouse, or only clicked when merelyClickable is set;
 * Control(true) starts a drag, Control(false) ends it, and Update keeps the object under the
 * cursor while controlled.
 */
using UnityEngine;

public class MouseControllable : MonoBehaviour
{
	public bool controlled, controllable;
	
	Vector3 anchorPoint;
	Vector2 startPoint;
	
	AutoSort a;
	
	public bool merelyClickable;
	
	void Awake()
	{
		a = GetComponent<AutoSort>();
	}
	
	public System.Action<bool> OnControl;
	public System.Action OnClick;
	
	public void Control(bool on)
	{
		if (!controllable) return;
		
		if (merelyClickable)
		{
			if (on)
				if (OnClick != null) OnClick();
			return;
		}
		
		if (OnControl != null)
		OnControl(on);
		
		if (on)
		{
			// AutoSort is off for the whole drag and turned back on at release.
			if (a != null)
				a.enabled = false;
			
			GetComponent<SpriteRenderer>().sortingOrder = 30000;
			
			startPoint = Input.mousePosition;
			
			// Stores the world-space offset between object and cursor, so the object keeps its
			// place relative to the cursor rather than jumping onto it.
			anchorPoint = transform.position - Cam.c.ScreenToWorldPoint(startPoint);
		}
		else
		{
			if (a != null)
				a.enabled = true;
		}
		
		controlled = on;
	}
	
	void Update()
	{
		if (merelyClickable) return;
		
		if (controlled)
		{
			transform.position = anchorPoint + Cam.c.ScreenToWorldPoint(Input.mousePosition);
		}
		
	}
}
