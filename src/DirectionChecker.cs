/*
 * Flips agent.s horizontally to match the PolyNavAgent's movement direction, and acts only on
 * frames where that direction changes.
 */
using PolyNav;
using UnityEngine;

public class DirectionChecker : MonoBehaviour
{
    PolyNavAgent _agent;

    PolyNavAgent agent
    {
        get
        {
            if (_agent != null)
            {
                return _agent;
            }

            _agent = GetComponent<PolyNavAgent>();
            return _agent;
        }
    }
    
    public bool doFlip = true, rightFace = true;
    Vector2 lastDir;
    
    Vector3 backwards = new Vector3(-1, 1, 1);
    void Update()
    {
        if (!agent) return;
        
        var nowDir = agent.movingDirection;
        
        if (nowDir != lastDir)
        {
            // Directions with x between -0.05 and 0.05 leave the facing as it is.
            if (nowDir.x >= 0.05f && doFlip)
            {
                // The size comes from this object's x scale; when rightFace is true, moving right
                // uses Vector3.one and moving left uses (-1, 1, 1), and the reverse when it is
                // false.
                agent.s.transform.localScale = Mathf.Abs(transform.localScale.x) * (rightFace ? Vector3.one : backwards); 
            }
            
            if (nowDir.x <= -0.05f && doFlip)
            {
                agent.s.transform.localScale = Mathf.Abs(transform.localScale.x) * (!rightFace ? Vector3.one : backwards);
            }
            
            lastDir = nowDir;
        }
    }
}
