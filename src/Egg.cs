/*
 * Runs an egg-hatching sequence started from Awake. BouncySpawn springs the egg up from zero
 * scale, then steps through the eggz sprites after per-stage waits with wobbles and sounds. At the
 * last sprite it spawns the RudeBear prefab, hides its own sprite, shows the child shell pieces
 * and starts Burst to fling the bursters. After two seconds the pieces shrink and fade,
 * Manager.PostEgg is called, the bursters and the egg are destroyed, and the static secondEgg
 * halves every later egg's waits. Skip cuts all of this short by spawning the prefab at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
public class Egg : MonoBehaviour
{
    public Sprite[] eggz;
    
    public float[] waitTimes;
    public float[]  amps;
    public GameObject RudeBear;
    AudioTransmitter a;
    public Transform[] bursters;
    static public bool secondEgg = false;

    public void Skip()
    {
        StopAllCoroutines();
        Instantiate(RudeBear, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
    byte state;
    IEnumerator BouncySpawn()
    {
        SpriteRenderer s = GetComponent<SpriteRenderer>();
        List<SpriteRenderer> sChildren = GetComponentsInChildren<SpriteRenderer>().Where(x => x != s).ToList();
        MouseControllable mc = GetComponent<MouseControllable>();
        mc.controllable = false;
        state = 0;
        float finalSize = transform.localScale.z;
        transform.localScale = Vector3.zero;
        float velocity = 0f;
        while (true)
        {
            yield return new WaitForFixedUpdate();
            // At fixedDeltaTime 0.02, an error of 1 adds 2.5 to velocity per step before 15%
            // damping.
            velocity += ((finalSize - transform.localScale.z) * 0.05f / Time.fixedDeltaTime);
            velocity *= 0.85f;
            transform.localScale += velocity * Time.fixedDeltaTime * Vector3.one;
            if (Mathf.Abs(velocity) < 0.01f)
            {
                if (Mathf.Abs(finalSize - transform.localScale.z) < 0.01f)
                {
                    transform.localScale = finalSize * Vector3.one;
                    break;
                }
            }
            

        }
        state = 1;

        Coroutine wiggle = null;
        int i = 0;
        while (i < eggz.Length)
        {
            // When waitTimes is shorter than eggz, the missing stages wait 2 s, and that fallback
            // is not halved for a second egg. Every sprite except the last starts a wobble from
            // amps[i], so amps needs eggz.Length − 1 entries.
            yield return new WaitForSeconds(i >= waitTimes.Length?2:waitTimes[i] *(secondEgg?0.5f:1f));
            s.sprite = eggz[i];
            if (wiggle != null) StopCoroutine(wiggle);
            if (i < eggz.Length - 1)
            {
                wiggle = StartCoroutine(Wobble(amps[i]));
                if (i > 0) a.PlayOneShot(0);
                a.PlayOneShot(3);
            } 
            else
            {
                a.PlayOneShot(1);
                a.PlayOneShot(2);
            }
            
            i++; 
        }

        Coroutine burst = StartCoroutine(Burst());

        Instantiate(RudeBear, transform.position, Quaternion.identity);
        s.enabled = false;
        sChildren.ForEach(x => x.enabled = true);

        yield return new WaitForSeconds(2);

        a.PlayOneShot(4);
        // Progress is read from the first child renderer only, so the egg needs at least one child
        // sprite besides its own.
        while (sChildren[0].color.a > 0.05f)
        {
            yield return new WaitForFixedUpdate();
            foreach(var sC in sChildren)
            {
                sC.transform.localScale *= 0.9f;
                sC.color = sC.color.LAlpha(0,0.05f);
            }
        }
        Manager.m.PostEgg();
        StopCoroutine(burst);
        foreach(Transform t in bursters)
        {
            Destroy(t.gameObject);
        }
        secondEgg = true;
        Destroy(gameObject);
    }

    IEnumerator Burst()
    {
        Vector3[] velocities = new Vector3[bursters.Length];
        for (int b = 0; b < bursters.Length; b++)
        {
            // Each burster flies radially outward in the XY plane at 13.5 units/s. It is
            // unparented so it keeps moving while the egg is hidden.
            velocities[b] = ((Vector2)(bursters[b].position - transform.position)).normalized * 13.5f;
            bursters[b].parent = null;
        }
        while (true)
        {
            yield return new WaitForFixedUpdate();
            for (int i = 0; i < bursters.Length; i++)
            {
                velocities[i].y += -80 * Time.fixedDeltaTime;
                velocities[i] *= 0.97f;
                {
                    // The floor is 0.2 above the egg. Pieces falling faster than 0.05 bounce with
                    // 95% of their speed; otherwise vertical motion stops. Burst never ends on its
                    // own and is stopped in BouncySpawn.
                    if (bursters[i].position.y < transform.position.y + 0.2f)
                    {
                        if (velocities[i].y < -0.05f)
                        {
                            velocities[i].y = -velocities[i].y * 0.95f;
                        }
                        else
                        {
                            velocities[i].y = 0f;
                        }
                    }
                }
                bursters[i].position += velocities[i] * Time.fixedDeltaTime;
                bursters[i].Rotate(0, 0, -velocities[i].x);

            } 
        }
    }

    IEnumerator Wobble(float ampFactor)
    {
        float divisions = 100;
        float max = 3 * Mathf.PI;
        float amplitude = 10 * ampFactor;
        // The decay factor per step is 0.97 + (ampFactor − 1)/10. An amp of 1 gives 0.97 and an
        // amp of 1.2 gives 0.99, over 1.5 sine periods in 100 steps.
        float drag = (ampFactor - 1) / 10f;
        for (float i = 0; i < max; i += max/divisions)
        {
            yield return new WaitForFixedUpdate();
            amplitude *= 0.97f + drag;
            transform.rotation = Quaternion.Euler(0, 0 ,amplitude * Mathf.Sin(i));
        }
    }
    void Awake()
    {
        a = GetComponent<AudioTransmitter>();
        StartCoroutine(BouncySpawn());
    }
}
