/*
 * Each frame, steers the attached PolyNav agent to the target's current position; nothing happens
 * while target is null.
 */
using UnityEngine;

using PolyNav;

[RequireComponent(typeof(PolyNavAgent))]
public class FollowTarget : MonoBehaviour
{
    public Transform target;

    PolyNavAgent _agent;
    PolyNavAgent agent { get { if (_agent != null) return _agent; return _agent = GetComponent<PolyNavAgent>(); } }

    void Update()
    {
        if (target != null)
        {
            agent.SetDestination(target.position);
        }
    }

}
