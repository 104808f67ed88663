/*
 * Sends the agent through WPoints in list order and back to the first, starting one second after
 * Start; each reached or invalid destination advances to the next point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using PolyNav;

[RequireComponent(typeof(PolyNavAgent))]
public class PatrolWaypoints : MonoBehaviour
{

    PolyNavAgent _agent;
    PolyNavAgent agent { get { if (_agent != null) return _agent; return _agent = GetComponent<PolyNavAgent>(); } }

    public List<Vector2> WPoints = new List<Vector2>();
    int currentIndex = -1;


    void OnEnable()
    {
        agent.OnDestinationReached += MoveNext;
        agent.OnDestinationInvalid += MoveNext;
    }
    void OnDisable()
    {
        agent.OnDestinationReached -= MoveNext;
        agent.OnDestinationInvalid -= MoveNext;
    }


    IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);
        if (WPoints.Count > 0)
        {
            MoveNext();
        }
    }
    void MoveNext()
    {
        // currentIndex starts at -1 so the first call picks 0; Mathf.Repeat wraps the end, e.g.
        // index 2 of 3 points gives Repeat(3, 3) = 0.
        currentIndex = (int)Mathf.Repeat(currentIndex + 1, WPoints.Count);
        agent.SetDestination(WPoints[currentIndex]);
    }
    void OnDrawGizmosSelected()
    {
        for (int i = 0; i < WPoints.Count; i++)
        {
            Gizmos.DrawSphere(WPoints[i], 0.1f);
        }
    }

}
