/*
 * Makes an animated UI button whose inspector id picks its action in Awake. Ids 0 and 1 grow or
 * shrink the quit menu's parent, 2 quits, 4 hides the menu at once, and 10–12 open web pages.
 * Clicks are ignored while a press is animating or while the static menuOver is set. Ids 4 and 10
 * or higher act at once; the others act after the Press animation ends.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;
public class ButtonFunction : UIButton
{
    public int id;
    float iScale;
    AudioTransmitter a;
    void Awake()
    {
        OnClick += ResolveButton;
        iScale = transform.localScale.z;
        clickable = true;
        if (id == 0) DoEffect += () => MenuOn(true);
        if (id == 1) DoEffect += () => MenuOn(false);
        if (id == 2) DoEffect += () => Manager.Quit();
        if (id == 4) DoEffect += () => quitMenu.SetActive(false);
        if (id == 10) DoEffect += () => Application.OpenURL("https://credits-one.example/");
        if (id == 11) DoEffect += () => Application.OpenURL("https://credits-two.example/");
        if (id == 12) DoEffect += () => Application.OpenURL("https://credits-three.example/");
        a = GetComponent<AudioTransmitter>();
    }

    Coroutine scaling;
    public GameObject quitMenu;

    void MenuOn(bool yes)
    {
        // Stopping the previous coroutine keeps two scale animations from pulling the same
        // transform in opposite directions.
        if (scaling != null) StopCoroutine(scaling);
        scaling = StartCoroutine(ScaleMenu(yes));
    }

    IEnumerator ScaleMenu(bool on)
    {
        if (on) quitMenu.SetActive(true);

        var desiredScale = on ? Vector3.one : Vector3.zero;

        Transform t = quitMenu.transform.parent;

        while (true)
        {
            // Each step closes 10% of the remaining gap and snaps once z is within 0.002. The menu
            // is activated before growing and deactivated only after shrinking to zero.
            t.localScale += (desiredScale - t.localScale) * 0.1f;
            if (Mathf.Abs(t.localScale.z - desiredScale.z) < 0.002f)
            {
                t.localScale = desiredScale;
                break;
            }
            yield return new WaitForFixedUpdate();
        }

        //if off
        if (!on) quitMenu.SetActive(false);
        yield break;
    }

    bool clickable;
    IEnumerator Press()
    {
        clickable = false;
        float divisions = 14;
        float max = 3 * Mathf.PI / 2;
        float amplitude = 0.15f;
        // About 14 steps over a phase of 0 to 3π/2, with the amplitude decaying by 0.9 each step.
        // The button shrinks while sin is positive, then swells slightly past π, and settles at
        // its original scale before DoEffect runs.
        for (float i = 0; i < max; i += max/divisions)
        {
            yield return new WaitForFixedUpdate();
            amplitude *= 0.9f;
            transform.localScale = Vector3.one * iScale * (1 - amplitude * Mathf.Sin(i));
        }
        transform.localScale = Vector3.one * iScale;
        if (DoEffect != null) DoEffect();
        clickable = true;
    }

    public static bool menuOver;

    System.Action DoEffect;

    void ResolveButton()
    {
        if (!clickable) return;
        if (menuOver) return;
        if (a != null) a.PlayOneShotTruePitch(0);
        if (id == 4 || id >= 10)
        {
            if (DoEffect != null) DoEffect();

            return;
        }
        StartCoroutine(Press());

        
    }
}
