/*
 * Runs an enemy bird as a byte state machine in FixedUpdate. State 0 springs toward
 * RudeBear.AttackPos. Within 2.1 units it moves to state 1, which glides, deals at most one hit
 * and then launches away into state 2. State 2 drifts along attackVector, state 3 pauses, and then
 * state 0 resumes. Clicks and Shit() call Recoil for a 0.6 s stun. After Shit(), the stun's end
 * calls Flee, which sets state 69, flies to a rail point and despawns through Manager. Case 10 is
 * the shared flap animation that other cases reach by goto, skipped while recoiling so the stunned
 * sprite stays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bird : MonoBehaviour
{
    AudioTransmitter a;
    SpriteRenderer s;
    public Sprite[] flyingSprites;
    public Sprite[] attackingSprites;
    public Sprite[] stunnedSprites;
    public Sprite[] shatSprites; 
    public Sprite[] backupSprites;

    /// <summary>
    /// Recoil sets the stunned sprite first, so the shat sprite assigned afterwards is the one
    /// shown. shatOn makes UnRecoil call Flee.
    /// </summary>
    public void Shit()
    {
        Recoil();

        s.sprite = shatSprites[0];
        shatOn = true;
        a.PlayOneShot(4);
    }

    private byte state;
    void Awake()
    {
        a = GetComponent<AudioTransmitter>();
        s = GetComponentInChildren<SpriteRenderer>();
        state = 0;
        GetComponent<MouseControllable>().OnClick += OnClick;

    }
    void OnClick()
    {
        Recoil();   
    }
    public void Flee()
    {
        state = 69;
        a.PlayOneShot(0);
    }
    bool shatOn;
    bool recoiling;
    void Recoil()
    {
        recoiling = true;
        a.PlayOneShot(2);
        counter = 0;
        state = 2;
        // Launch away from the bear. (2,1) normalized is about (0.894, 0.447), and x is negated
        // when the bear is to the right. Adding 1.5 to y gives 1.947, so v is about (±1.25, 2.73).
        // Setting state 2 makes the bird continue the retreat after the stun.
        attackVector = new Vector2(2, 1).normalized;
        if (RudeBear.Pos().x > transform.position.x)
        {
            attackVector.x = -attackVector.x;
        }
        transform.localScale = new Vector3(RudeBear.Pos().x < transform.position.x ? -1 : 1, 1, 1) * transform.localScale.z;
        attackVector.y += 1.5f;
        v = attackVector * 1.4f;
        SS(stunnedSprites[0]);
        // Restarting UnRecoil means repeated clicks push the end of the stun to 0.6 s after the
        // last one.
        if (UR != null) StopCoroutine(UR);
        UR = StartCoroutine(UnRecoil());
    }
    Coroutine UR;

    IEnumerator UnRecoil()
    {
        yield return new WaitForSeconds(0.6f);
        if (shatOn) Flee();
        recoiling = false;
    }
    void SS(Sprite ss)
    {
        s.sprite = ss;
    }
    Vector2 v;
    float frameCounter;
    private int frame;
    private int counter;
    private Vector2 attackVector;
    private bool alreadyHit;
    void FixedUpdate()
    {

        switch (state)
        {
            case 69:
                recoiling = false;
                // The flee target is x ±15.6 on the bird's current side at height 7. Reaching
                // within 2.1 units sets state 254, which no case handles, so FixedUpdate does
                // nothing afterwards and DespawnBird is called once.
                Vector3 rail = new Vector3((transform.position.x > 0) ? 15.6f : -15.6f, 7, 0);
                Debug.Log(rail);
                Vector2 railV = rail - transform.position;
                v += railV * 0.1f / Time.fixedDeltaTime;
                v *= 0.9f;
                v = Mathf.Min(v.magnitude, 8) * v.normalized;
                transform.position += (Vector3) (v * Time.fixedDeltaTime);
                print(railV.magnitude);
                if (railV.magnitude < 2.1f)
                {
                    state = 254;
                    Manager.m.DespawnBird(this);
                }
                goto case 10;
            case 0:
                Vector3 targ = RudeBear.AttackPos();
                Vector2 targV = targ - transform.position;

                // Spring toward the target. At fixedDeltaTime 0.02, a gap of 1 unit adds 5 to v
                // per step before 10% damping, and speed is capped at 8.
                v += targV * 0.1f / Time.fixedDeltaTime;
                v *= 0.9f;
                v = Mathf.Min(v.magnitude, 8) * v.normalized;
                
                transform.position += (Vector3) v * Time.fixedDeltaTime;
                if (targV.magnitude < 2.1f)
                {
                    state = 1;
                    counter = 0;
                    a.PlayOneShot(2);
                    alreadyHit = false;

                }
                transform.localScale = new Vector3(v.x < 0 ? -1 : 1, 1, 1) * transform.localScale.z;
                goto case 10;
            case 10:
                if (recoiling) return;
                 // The frame counter advances 0.11 per step, so each sprite lasts about 9 steps. A
                 // flap sound plays on entering frame 2, and the sprite child bobs by 0.4·cos of
                 // the animation phase.
                 frameCounter += 0.11f;
                frameCounter %= flyingSprites.Length;
                int pFrame = frame;
                frame = Mathf.FloorToInt(frameCounter);
                if (frame != pFrame && frame == 2) a.PlayOneShot(1);

                SS(flyingSprites[frame]);
                s.transform.localPosition = new Vector3(0, 0.4f * Mathf.Cos(frameCounter / flyingSprites.Length * Mathf.PI * 2f + Mathf.PI * 3 / 8), 0);
                break;
            case 1:
                SS(attackingSprites[0]);
                v *= 0.93f;
                transform.position += (Vector3)(v * Time.fixedDeltaTime); 
                // The hit window is counter 6 to 44 while within 0.4 units. alreadyHit limits it
                // to one damage call per attack, and the direction flag tells whether the bird is
                // left of the mouth.
                if (!alreadyHit && counter > 5 && counter < 45 && Vector2.Distance(transform.position, RudeBear.AttackPos()) < 0.4f)
                {
                    alreadyHit = true;
                    if (RudeBear.TakeDamage(0.5f, transform.position.x < RudeBear.MouthPos().x))
                    {
                        a.PlayOneShot(3);
                    }
                }
                // The post-increment check passes when counter reads 61, so the attack lasts 62
                // steps before the same launch-away motion as Recoil, without sound or sprite
                // change.
                if ((counter++) > 60)
                {
                    counter = 0;
                    state = 2;
                    attackVector = new Vector2(2, 1).normalized;
                    if (RudeBear.Pos().x > transform.position.x)
                    {
                        attackVector.x = -attackVector.x;
                    }
                    transform.localScale = new Vector3(RudeBear.Pos().x < transform.position.x ? -1 : 1, 1, 1) * transform.localScale.z;
                    attackVector.y += 1.5f;
                    v = attackVector * 1.4f;
                }
                break;
            case 2:    
                if ((counter++) > 100)
                {
                    state = 3;
                    counter = 0;
                    // With a one-in-three chance, state 2 restarts with counter 0, adding about
                    // another 101 steps of drift.
                    if (Random.Range(0, 3) == 0)
                    {
                        state = 2;
                    }
                }
                v += attackVector * Time.fixedDeltaTime;
                transform.position += (Vector3) v * Time.fixedDeltaTime;
                if (counter > 40) transform.localScale = new Vector3(RudeBear.Pos().x < transform.position.x ? -1 : 1, 1, 1) * transform.localScale.z;

            goto case 10;
            
            case 3:
                if ((counter++) > 4)
                {
                    state = 0;
                    counter = 0;
                }
            goto case 10;
        }
    }
}
