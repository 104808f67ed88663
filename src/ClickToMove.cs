/*
 * Sends the PolyNavAgent toward the mouse every frame the left button is held inside the screen,
 * and obeys the static inputAllowed switch that all instances share.
 */
using UnityEngine;
using PolyNav;

[RequireComponent(typeof(PolyNavAgent))]
public class ClickToMove : MonoBehaviour
{
    public static bool inputAllowed = true;
    bool gottaPressUpFirst;
    PolyNavAgent p;
    /// <summary>
    /// Filled from the screen size when the component is created; Contains rejects cursor positions
    /// outside it.
    /// </summary>
    Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);

    void Start()
    {
        p = GetComponent<PolyNavAgent>();
    }

    void Update()
    {
        if (inputAllowed)
        {
            // A press made while input was off must be released before clicks count again, so a
            // button still held when input returns does not move the agent.
            if (gottaPressUpFirst)
            {
                if (Input.GetMouseButtonUp(0))
                    gottaPressUpFirst = false;
                
                return;
            }
            
            if (Input.GetMouseButton(0))
            if (screenRect.Contains(Input.mousePosition))
            {
                p.SetDestination(Cam.c.ScreenToWorldPoint(Input.mousePosition));
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                gottaPressUpFirst = true;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                gottaPressUpFirst = false;
            }
        }
    }
}
