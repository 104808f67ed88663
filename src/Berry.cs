/*
 * Makes a draggable food item that can grow in with a springy pop and, while held, checks every
 * physics step whether it has reached a Bird (for iAmShit items) or RudeBear's mouth. The first
 * grab, handled by OnControl, swaps its MouseControllable subscription from OnControl to
 * OnUncontrol. After that, each release starts FadeAway (bounce, shrink, destroy) and each new
 * grab cancels it. PopIntoExistence and a successful NomNom drive the edible and controllable
 * flags.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using System.Collections.Generic;

public class Berry : MonoBehaviour
{
    MouseControllable mc;
    SpriteRenderer s;
    public Sprite pickedSprite;
    AudioTransmitter a;
    public bool randomiseSprite;
    public Sprite[] randomSprites;
    Coroutine fade;

    public float value = 1f;
    public float despawnTime = 1.5f;
    void Awake()
    {
        fade = null;
        a = GetComponent<AudioTransmitter>();
        s = GetComponent<SpriteRenderer>();
        mc = GetComponent<MouseControllable>();
        if (mc != null) mc.OnControl += OnControl;
        if (popSpawn)
        {
            edible = false;
            StartCoroutine(PopIntoExistence());

        }
        if (randomiseSprite)
        {
            s.sprite = randomSprites[Random.Range(0, randomSprites.Length)];
        }
    }
    IEnumerator PopIntoExistence()
    {
        if (mc != null) mc.controllable = false;
        float finalSize = transform.localScale.z * Random.Range(0.9f, 1.1f);
        transform.localScale = new Vector3(1, 0, 0);
        float scaleVel = 15f;
        bool flipped = Random.Range(0,2) == 0;
        while (true)
        {
            yield return new WaitForFixedUpdate();
            // Damped spring on the z scale. With fixedDeltaTime 0.02 and finalSize 1, the first
            // step gives 15 + 1·0.2/0.02 = 25, damped to 20.5, so y and z rise to 0.41. The loop
            // ends only when both speed and error are under 0.01, then snaps all axes, x included,
            // to finalSize.
            scaleVel += ((finalSize - transform.localScale.z) * 0.2f / Time.fixedDeltaTime);
            scaleVel *= 0.82f;
            transform.localScale += Time.fixedDeltaTime * new Vector3(0, scaleVel, scaleVel);
            if (Mathf.Abs(scaleVel) < 0.01f)
            {
                if (Mathf.Abs(finalSize - transform.localScale.z) < 0.01f)
                {
                    transform.localScale = finalSize * Vector3.one;
                    break;
                }
            }
        }

        if (mc != null) mc.controllable = true;
        yield return new WaitForSeconds(0.2f);
        edible = true;
    }
    /// <summary>
    /// A grab (true) cancels any running fade, and a release (false) starts FadeAway unless one is
    /// already running. The this == null test uses Unity's overloaded equality, which reports a
    /// destroyed component as null, so no coroutine is started on a destroyed berry.
    /// </summary>
    void OnUncontrol(bool yes)
    {
        if (yes && fade != null)
        {
            StopCoroutine(fade);
            fade = null;
        }

        if (yes) return;

        if (fade != null) return;
        if (this == null) return;
        fade = StartCoroutine(FadeAway());
    }

    IEnumerator FadeAway()
    {
        float v = 0;
        float sY = transform.position.y - 1.0f;
        int bounces = 0;
        float w = 0f;
        for (float i = 0; i < despawnTime; i += Time.fixedDeltaTime)
        {
            // Gravity is 0.93 per physics step, with a floor one unit below the release point. The
            // first floor contact reverses v, keeps 55–65% of it and adds a spin w of random sign.
            // Any later contact zeroes v, so the berry rests while w decays by 15% per step.
            v += -0.93f;
            w *= 0.85f;
            if (transform.position.y <= sY)
            {
                if (++bounces > 1)
                {
                    v = 0f;
                }
                else
                {
                    w += v * ((Random.Range(0, 2) == 0) ? 1f : -1f);
                    v = -v;
                    v *= Random.Range(0.55f, 0.65f);
                }
            }
            transform.Rotate(0, 0, Time.fixedDeltaTime * w * Mathf.Rad2Deg * 0.4f);
            transform.position += new Vector3(0, v * Time.fixedDeltaTime, 0);
            yield return new WaitForFixedUpdate();
        }
        if (mc != null) mc.controllable = false;
        while (s.color.a > 0.03f)
        {
            transform.localScale *= 0.95f;
            s.color = s.color.LTransparent(0.05f);
            yield return new WaitForFixedUpdate();
        }
        Destroy(gameObject);


    }

    /// <summary>
    /// Only a grab does anything here, and the handler removes itself, so this setup runs once, on
    /// the first grab. The invocation list of a multicast delegate is fixed when the event is
    /// raised, so the OnUncontrol added below is not called for this same grab.
    /// </summary>
    void OnControl(bool yes)
    {
        if (!yes) return;
        a.PlayOneShot(0);
        transform.parent = null;
        mc.OnControl -= OnControl;
        s.sortingOrder += 2;
        if (pickedSprite != null) s.sprite = pickedSprite;
        
        if (mc != null) mc.OnControl += OnUncontrol;
    }
    public bool popSpawn;
    public bool edible;
    public bool iAmShit;
    public Vector3 nomOffset;
    void FixedUpdate()
    {
        
        if (mc != null)
        {
            if (mc.controlled)
            {
                // A zero-length circle cast of radius nomOffset.y at the offset point, limited by
                // the layer mask, looks for a Bird in the hit collider's parents. On a hit the
                // Bird gets Shit() and this item is destroyed.
                if (iAmShit && Manager.m.birds != null)
                {
                    RaycastHit2D hit = Physics2D.CircleCast(transform.position + nomOffset, nomOffset.y, Vector2.zero, 1f, 1 << 9);
                    if (hit)
                    {
                        Bird b = hit.collider.GetComponentInParent<Bird>();
                        if (b != null)
                        {
                            b.Shit();
                            Destroy(this.gameObject);
                            return;
                        }
                    }
                }
                if (!RudeBear.Exists()) return;
                // Items whose value is above 8 can be eaten from 1.0 units away instead of 0.5.
                float threshold = value > 8 ? 1.0f : 0.5f;
                if (Vector2.Distance(RudeBear.MouthPos(), transform.position + nomOffset) < threshold)
                {
                    // When NomNom accepts the item, it is dropped and made ungrabbable. A refusal
                    // leaves it held, so the check repeats on the next step.
                    if (RudeBear.NomNom(this))
                    {
                        mc.controlled = false;
                        mc.controllable = false;
                        

                    }
                }
            }

        }
    }

}
