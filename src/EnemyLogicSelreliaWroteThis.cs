/*
 * Drives an enemy through a small state machine on a PolyNav agent: mode 0 walks back to its spawn
 * point, 1 patrols random waypoints, 2 follows the RudeBear, 3 follows and punches, and 4 is
 * knocked out. Update looks for the RudeBear with a swept raycast and raises angerLevel from
 * repeated sightings. TakeDamage forces the fight state and counts hp down until KO swaps the
 * enemy for agent.deadington. Patrolling runs off the agent's destination events through
 * MoveRandom and WaitAndMove, which act only in mode 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PolyNav;

[RequireComponent(typeof(PolyNavAgent))]
public class EnemyLogicSelreliaWroteThis : MonoBehaviour
{
    private int mode;
    Vector3 startPos;
    PolyNavAgent _agent;
    PolyNavAgent agent { get { if (_agent != null) return _agent; return _agent = GetComponent<PolyNavAgent>(); } }
    int hp;
    private void Awake()
    {
        r = GetComponent<Rigidbody2D>();
        startPos = transform.position;
        // Both times start at -20, so the first sighting at any Time.time of 0 or more is already
        // past the 10-second cool-off (0 - (-20) = 20 > 10) and counts as a new encounter.
        angeredStartTime = -20;
        angeredTime = -20;
        hp = maxHP;
    }
    public int maxHP = 5;
    Rigidbody2D r;
    Vector2 lastDirection;
    private void Update()
    {
        if (mode == 4) return;
        if (agent.attacking != 0) return;
        // Keeps the last nonzero travel direction, so the vision ray still points the way the
        // enemy was moving after it stops.
        if(r.velocity != Vector2.zero)
        lastDirection = r.velocity.normalized;
        float workingDist = Vector2.Distance(RudeBear.Pos(), transform.position);
        // Between 30 and 40 units no ray is cast, so mode and anger stay as they are; beyond 40
        // the enemy gives up unless it was hit.
        if (workingDist < 40)
        {
            bool seenYouNow = false;
            raycastcount++;
            const float visionDistance = 30f;
            if (workingDist < visionDistance)
            {
                // Sweeps the single ray up to 9 degrees either side over a cycle of 8 frames:
                // raycastcount 2 gives 9·sin(π/2) = 9 degrees and 4 gives 0.
                float rayAngle = 9 * Mathf.Sin(raycastcount * Mathf.PI * 2/8);
                // The ray starts 2 units above the pivot and stops at the first collider on layers
                // 0, 9 or 12, so those layers block line of sight.
                hit = Physics2D.Raycast(transform.position + new Vector3(0,2), Quaternion.Euler(0,0,rayAngle) * lastDirection, visionDistance, 1 << 0 | 1 << 9 | 1 << 12);
                Debug.DrawRay(transform.position + new Vector3(0, 2), Quaternion.Euler(0, 0, rayAngle) * lastDirection * visionDistance, Color.red, 1);
                if (hit)
                {
                    if (hit.collider && hit.collider.GetComponentInParent<RudeBear>())
                    {
                        seenYouNow = true;
                        if (angerLevel < 2)
                        {
                            // A sighting after more than 10 seconds unseen starts a new encounter
                            // and its annoyance clock, and sets mode 2 to follow without
                            // attacking.
                            if (Time.time - angeredTime > timeRequiredToCoolOff)
                            {
                                agent.Accost();
                                angeredStartTime = Time.time;
                                angeredTime = Time.time;
                                angerLevel = 1;
                                agent.Accost();
                                mode = 2;
                            }
                            else
                            {
                                angeredTime = Time.time;
                                // Sightings with no gap longer than the cool-off escalate to a
                                // fight once annoyanceTimeToStartAFight has passed since the
                                // encounter began: first seen at t = 5 and still seen at t = 15.1
                                // with the default 10.
                                if (Time.time - angeredStartTime > annoyanceTimeToStartAFight)
                                {
                                    angerLevel = 2;
                                    agent.Accost();
                                    mode = 3;
                                }
                            }
                        }
                        // Every sighting restarts the cool-off timer, whatever the anger level.
                        angeredTime = Time.time;
                        // Level 3 comes only from TakeDamage and is never lowered, so a hit enemy
                        // fights on every sighting.
                        if (seenYouNow && angerLevel == 3)
                        {
                            agent.Accost();
                            mode = 3;
                        }
                    }
                }
                // Being unseen for longer than the cool-off drops back to patrolling and calms an
                // enemy that was not hit. Start is rerun as a coroutine to resume the waypoints
                // after one second.
                if (!seenYouNow && mode != 1)
                {
                    if (Time.time - angeredTime > timeRequiredToCoolOff)
                    {
                        agent.BackToWalking();
                        mode = 1;
                        if (angerLevel != 3) angerLevel = 0;
                        StartCoroutine(Start());
                    }
                }
            }
        }
        else
        {
            // Out of range, an enemy that was never hit heads home in mode 0; that is not
            // patrolling, so the waypoint handlers stay idle until a later cool-off sets mode 1.
            if(angerLevel != 3)
            {
                if (mode != 0)
                {
                    agent.BackToWalking();
                    mode = 0;
                    agent.SetDestination(startPos);
                }
            }
        }
        // The destination is reset every frame in modes 2 and 3 so the agent tracks the RudeBear's
        // current position.
        if (mode == 2)
        {
            agent.SetDestination(RudeBear.Pos());
        }else if(mode == 3)
        {
            agent.SetDestination(RudeBear.Pos());
            // Punch range is 6 units. TryPunch starts an attack only when the agent is idle, off
            // cooldown and not taking damage.
            if(workingDist < 6)
            {
                TryPunch();
            }
        }
       
        
    }

    private void TryPunch()
    {
        if (agent.attacking == 0)
        {
            if (Time.time - agent.punchTime > agent.paunchCooldown)
            {
                if (agent.damage == 0)
                {
                    agent.attacking = 1;
                }
            }
        }
    }
    public SpriteRenderer s;
    RaycastHit2D hit;
    public float annoyanceTimeToStartAFight = 10;
    const float timeRequiredToCoolOff = 10;
    /// <summary>
    /// 0 calm, 1 annoyed, 2 fighting after prolonged annoyance, 3 hit.
    /// </summary>
    byte angerLevel;
    int raycastcount;
    float angeredTime;
    float angeredStartTime;

    /// <summary>
    /// Ignored once knocked out. Any hit cancels a punch in progress, locks angerLevel at 3 and
    /// switches to mode 3 even if the RudeBear was never seen.
    /// </summary>
    public void TakeDamage()
    {
        if(mode != 4)
        {
            agent.attacking = 0;
            angerLevel = 3;
            agent.gettingHit = -30;
            agent.damage = 1;
            hp-= 1;
            angerLevel = 3;
            agent.Accost();
            angeredTime = Time.time;
            mode = 3;
            // Hits landing in the 0.6-second window can schedule more KO calls, but KO's mode
            // check lets only the first one act.
            if (hp <= 0)
            {
                Invoke("KO", 0.6f);
            }
        }
    }

    private void KO()
    {
        if (mode != 4)
        {
            agent.SetDestination(transform.position);
            r.velocity = Vector2.zero;
            mode = 4;
            GameObject g = Instantiate(agent.deadington, transform.position, transform.rotation);
            // Mirrors the spawned object on x when the agent's s transform has a negative world x
            // scale.
            if (agent.s.transform.lossyScale.x < 0)
            {
                g.transform.localScale = new Vector3(-1, 1, 1);
            }
            // Deactivating also runs OnDisable, which removes the patrol handlers.
            gameObject.SetActive(false);
        }
    }

    public List<Transform> WPoints;
    public float delayBetweenPoints;
    
    void OnEnable()
    {
        // Reaching or failing a destination both schedule the next patrol point; OnDisable removes
        // the same handlers.
        agent.OnDestinationReached += MoveRandom;
        agent.OnDestinationInvalid += MoveRandom;
    }
    void OnDisable()
    {
        agent.OnDestinationReached -= MoveRandom;
        agent.OnDestinationInvalid -= MoveRandom;
    }


    /// <summary>
    /// Unity runs this on start while mode is still 0, so it does nothing then; Update reruns it
    /// after each cool-off, in mode 1, to begin patrolling after one second.
    /// </summary>
    IEnumerator Start()
    {
        
        if (mode == 1)
        {
           yield return new WaitForSeconds(1f);
            if (WPoints.Count > 0)
            {
                MoveRandom();
            }
        }
    }
    void MoveRandom()
    {
        if (mode == 1)
        {
            StartCoroutine(WaitAndMove());
        }
    }

    IEnumerator WaitAndMove()
    {
        if (mode == 1 && WPoints.Count > 0)
        {
            yield return new WaitForSeconds(delayBetweenPoints);
            print(agent.name);
            // Random.Range with int bounds excludes the upper one, so any index from 0 to Count -
            // 1 can come up, including the point just reached.
            agent.SetDestination(WPoints[Random.Range(0, WPoints.Count)].position);
        }
    }

}
