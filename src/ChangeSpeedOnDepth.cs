/*
 * Sets the PolyNavAgent's maxSpeed every frame from this object's world height, mapping the band
 * between minY and maxY through an animation curve onto a speed between minYSpeed and maxYSpeed.
 */
using UnityEngine;
using PolyNav;
using UnityEngine.Events;

public class ChangeSpeedOnDepth : MonoBehaviour
{
    public float maxY = 5;
    public float minY;
    public float maxYSpeed = 1;
    public float minYSpeed = 5;
    public AnimationCurve interpolation = AnimationCurve.Linear(0, 0, 1, 1);

    PolyNavAgent _agent;

    PolyNavAgent agent
    {
        get
        {
            if (_agent)
            {
                return _agent;
            }
            else
            {
                _agent = GetComponent<PolyNavAgent>();
                return _agent;
            }
        }
    }

    void Update()
    {
        // InverseLerp clamps to 0..1, so heights outside the band keep the end speeds; with the
        // defaults, y = 2.5 gives p = 0.5 and speed Lerp(5, 1, 0.5) = 3.
        float p = Mathf.InverseLerp(minY, maxY, transform.position.y);
        agent.maxSpeed = Mathf.Lerp(minYSpeed, maxYSpeed, interpolation.Evaluate(p));
    }

    void OnDrawGizmosSelected()
    {
        // Draws each bound from x = -100 to 100 at a fixed world height, not relative to this
        // object.
        Gizmos.DrawLine(new Vector3(-100, maxY, 0), new Vector3(100, maxY, 0));
        Gizmos.DrawLine(new Vector3(-100, minY, 0), new Vector3(100, minY, 0));
    }
}
