/*
 * A single creature, reached through static methods that forward to the last instance created,
 * grows in on spawn, wanders, eats berries, takes damage and steps through forms 1 to 4 before
 * being swapped for another prefab at form 5. FixedUpdate runs a byte-coded state machine for
 * walking, rolling, resting and dropping, while coroutines (NomTime, GoodFood, BadFood, Hurt,
 * Evolve, Die) run the longer sequences and park the machine in states 6, 9 or 254 as they go.
 * Meals add to positiveHP or negativeHP, and crossing the current form's cutoff evolves or kills
 * it. ApplyForm must run before anything reads the active sprite arrays, mouth pivot or attack
 * point, because it is the only code that sets them.
 */
using UnityEngine;
using System.Collections;


public class RudeBear : MonoBehaviour {
    /// <summary>
    /// Indexed by form - 1 for per-form sounds; form 1 instead plays clips taken from element 0
    /// through element 1, and element 0 also carries the rolling loop switched by SetLoop.
    /// </summary>
    public AudioTransmitter[]transmitters;
    /// <summary>
    /// Overwritten by each Awake; every static wrapper returns a fallback (false, 0 or a point at x
    /// = -100) while it is null.
    /// </summary>
    static RudeBear Bear;

    /// <summary>
    /// Both cutoff arrays are indexed by form - 1, so they need an entry for each of forms 1 to 4;
    /// negativeHP strictly above its cutoff kills, and positiveHP within 0.01 of its cutoff
    /// evolves.
    /// </summary>
    public float[]negativeCutoff;
    public float[]positiveCutoff;
    /// <summary>
    /// Only element form - 1 is enabled, so a form with no matching element has every collider off.
    /// </summary>
    public Collider2D[]colliders;
    [Header("Form 1")]
    [Header("Sprites")]
    public Sprite[]biteSpritesF1;
    public Sprite[]happySpritesF1;
    public Sprite[]sadSpritesF1;
    public Sprite[]deadSpritesF1;
    public Sprite[]sickSpritesF1;
    public Sprite[]attackedSpritesF1;
    public Sprite[] shitSpritesF1;
    public Sprite[] evolveSpritesF1;

    [Header("Form 2")]
    public Sprite[] biteSpritesF2;
    public Sprite[] happySpritesF2;
    public Sprite[] sadSpritesF2;
    public Sprite[] deadSpritesF2;
    public Sprite[] sickSpritesF2;
    public Sprite[] attackedSpritesF2;
    public Sprite[] walkSpritesF2;
    public Sprite[] shitSpritesF2;
    public Sprite[] evolveSpritesF2;

    [Header("Form 3")]
    public Sprite[] biteSpritesF3;
    public Sprite[] happySpritesF3;
    public Sprite[] sadSpritesF3;
    public Sprite[] deadSpritesF3;
    public Sprite[] sickSpritesF3;
    public Sprite[] attackedSpritesF3;
    public Sprite[] walkSpritesF3;
    public Sprite[] shitSpritesF3;
    public Sprite[] evolveSpritesF3;

    [Header("Form 4")]
    public Sprite[] biteSpritesF4;
    public Sprite[] happySpritesF4;
    public Sprite[] sadSpritesF4;
    public Sprite[] deadSpritesF4;
    public Sprite[] sickSpritesF4;
    public Sprite[] attackedSpritesF4;
    public Sprite[] walkSpritesF4;
    public Sprite[] shitSpritesF4;
    public Sprite[] evolveSpritesF4;

    /// <summary>
    /// Active set copied from the per-form fields by ApplyForm; walkSprites is not set for form 1,
    /// which never enters the walking cases.
    /// </summary>
    Sprite[] biteSprites;
    Sprite[] happySprites;
    Sprite[] deadSprites;
    Sprite[] sadSprites;
    Sprite[] sickSprites;
    Sprite[] attackedSprites;
    Sprite[] walkSprites;
    Sprite[] shitSprites;
    Sprite[] evolveSprites;



    public Transform attackPointForm1;
    public Transform attackPointForm2;
    public Transform attackPointForm3;
    public Transform attackPointForm4;

    public Transform mouthPivotForm1;
    public Transform mouthPivotForm2;
    public Transform mouthPivotForm3;
    public Transform mouthPivotForm4;


    /// <summary>
    /// Assigned by ApplyForm from the per-form attack points and read by AttackPos.
    /// </summary>
    [HideInInspector]
    public Transform attackaPoint;
    [HideInInspector]
    public Transform mouthPivot;
    public GameObject[]shit;

    /// <summary>
    /// 1 to 4 are playable forms; reaching 5 makes ApplyForm replace this object.
    /// </summary>
    int form;
    /// <summary>
    /// Counts meals since the last drop; in state 0 the chance of a drop is fibre / 10, so 3 meals
    /// give 30 percent.
    /// </summary>
    float fibre;

    public GameObject ultimateForm;
    /// <summary>
    /// Berry currently being eaten; a new meal or a hit destroys it.
    /// </summary>
    GameObject nom;
    public SpriteRenderer s;

    /// <summary>
    /// Makes the first RandomPos call return a fixed point.
    /// </summary>
    bool firstRand;

    bool readyForStrawberry;
    /// <summary>
    /// Set for the whole Evolve sequence so TakeDmg refuses hits.
    /// </summary>
    bool invincible;
    public bool dead;
    /// <summary>
    /// Set during Hurt and BadFood; TakeDmg refuses hits while it is true.
    /// </summary>
    bool flashing;

    float negativeHP;
    float positiveHP;

    /// <summary>
    /// Time base for the idle wobble; case 3 resets it so the wobble restarts near its start.
    /// </summary>
    float sT;
    float oscillationRate;
    float desiredOscillationRate;
    Vector3 desiredPos;
    /// <summary>
    /// Spin speed of the sprite in degrees per second while rolling in states 2 and 3.
    /// </summary>
    float angVel;
    Vector3 endDir;

    float desAng;

    /// <summary>
    /// Velocity for walking and for the form 1 drop hop; w is the hop's spin in radians per second.
    /// </summary>
    Vector2 v;
    Vector3 shitPosition;
    float w;

    /// <summary>
    /// Fixed steps spent in state 62; a byte is enough because the state ends after 71 or 91 steps.
    /// </summary>
    byte counter;

    /// <summary>
    /// Time.time at which state 69 hands over to state 1.
    /// </summary>
    float timeBeforeRand;
    /// <summary>
    /// Added to the wobble angle: 0 after a positive roll, PI after a negative one.
    /// </summary>
    float phase;

    /// <summary>
    /// Grows with walking speed and picks the walk frame.
    /// </summary>
    float walkCounter;
    int frame;

    /// <summary>
    /// 0 decides, 1 picks a target, 2 and 3 roll (form 1), 12/22/32 walk (forms 2 to 4), 4 starts a
    /// rest, 6 bites, 9 evolves, 62 drops, 69 waits, 254 is hurt or sick, 255 is spawning.
    /// </summary>
    byte state;
    /// <summary>
    /// Full size stored by BouncySpawn so an interrupted spawn can snap to it.
    /// </summary>
    float spawnSize;


    /// <summary>
    /// Plays a footstep only on the walk frames listed for forms 2 to 4; Random.Range with ints
    /// excludes the top, so form 2 picks clip 0 to 3 and the others 0 to 2.
    /// </summary>
    void FootstepCheck(int frame) {
        if (form == 2 && frame != 1 && frame != 3) {
            return;
        }
        if(form == 3 && frame != 0 && frame != 4) {
            return;
        }
        if (form == 4 && frame != 0 && frame != 3) {
            return;
        }
        transmitters[form - 1].PlayOneShot(Random.Range(0, (form == 2) ? 4 : 3));
    }

    /// <summary>
    /// Returns true only when a bear exists and TakeDmg accepted the hit.
    /// </summary>
    public static bool TakeDamage(float value, bool fromLeft) {
        if (Bear == null) {
            return false;
        }
        return Bear.TakeDmg(value, fromLeft);
    }
    /// <summary>
    /// Every position getter returns the fixed point (-100, 0, 0) when no bear exists.
    /// </summary>
    public static Vector3 MouthPos() {
        if (Bear == null) {
            return new Vector3(-100, 0, 0);
        }
        return Bear.mouthPivot.transform.position;
    }
    public static Vector3 AttackPos() {
        if(Bear == null) {
            return new Vector3(-100, 0, 0);
        }
        return Bear.attackaPoint.transform.position;
    }
    public static Vector3 Pos() {
        if(Bear == null) {
            return new Vector3(-100, 0, 0);
        }
        return Bear.transform.position;
    }

    /// <summary>
    /// Spawns one random prefab from shit at the bear's position and plays clip 8 on element 1.
    /// </summary>
    void Shit() {
        Manager.Instantiate(shit[Random.Range(0, shit.Length)], transform.position, Quaternion.identity);
        transmitters[1].PlayOneShot(8);
    }

    /// <summary>
    /// Returns the form that was applied, or 0 when no bear exists.
    /// </summary>
    public static int SetForm(int f) {
        if(Bear == null) {
            return 0;
        }
        return Bear.ApplyForm(f);
    }
    /// <summary>
    /// Any value other than 2, 3 or 4, including 5, takes the form 1 sprites and pivots through the
    /// default case.
    /// </summary>
    int ApplyForm(int f) {
        form = f;
        // Stops the form 1 rolling loop, since a new form may never reach case 3 to stop it.
        transmitters[0].SetLoop(false, false);
        switch (form) {
            case 1: default:
                biteSprites = biteSpritesF1;
                happySprites = happySpritesF1;
                sadSprites = sadSpritesF1;
                deadSprites = deadSpritesF1;
                sickSprites = sickSpritesF1;
                attackedSprites = attackedSpritesF1;
                mouthPivot = mouthPivotForm1;
                attackaPoint = attackPointForm1;
                shitSprites = shitSpritesF1;
                evolveSprites = evolveSpritesF1;
                break;

            case 2:
                biteSprites = biteSpritesF2;
                happySprites = happySpritesF2;
                sadSprites = sadSpritesF2;
                deadSprites = deadSpritesF2;
                sickSprites = sickSpritesF2;
                attackedSprites = attackedSpritesF2;
                walkSprites = walkSpritesF2;
                mouthPivot = mouthPivotForm2;
                attackaPoint = attackPointForm2;
                shitSprites = shitSpritesF2;
                evolveSprites = evolveSpritesF2;
                break;

            case 3:
                biteSprites = biteSpritesF3;
                happySprites = happySpritesF3;
                sadSprites = sadSpritesF3;
                deadSprites = deadSpritesF3;
                sickSprites = sickSpritesF3;
                attackedSprites = attackedSpritesF3;
                walkSprites = walkSpritesF3;
                mouthPivot = mouthPivotForm3;
                attackaPoint = attackPointForm3;
                shitSprites = shitSpritesF3;
                evolveSprites = evolveSpritesF3;
                break;

            case 4:
                biteSprites = biteSpritesF4;
                happySprites = happySpritesF4;
                sadSprites = sadSpritesF4;
                deadSprites = deadSpritesF4;
                sickSprites = sickSpritesF4;
                attackedSprites = attackedSpritesF4;
                walkSprites = walkSpritesF4;
                mouthPivot = mouthPivotForm4;
                attackaPoint = attackPointForm4;
                shitSprites = shitSpritesF4;
                evolveSprites = evolveSpritesF4;
                break;
        }

        for(int i = 0; i < colliders.Length; i++) {
            colliders[i].enabled = (i == form - 1);
        }
        // Forms 2 to 4 start bird spawning; form 5 ends the game phase and destroys this bear.
        if(form >=2 && form < 5) {
            Manager.m.StartBirdSpawn(true);
        } else if(form == 5) {
            Manager.m.FinalForm();
            DontMakeMeUnleashMyUltimateForm();
        }
        return f;

    }

    /// <summary>
    /// The replacement takes the same position and rotation before this object is destroyed.
    /// </summary>
    public void DontMakeMeUnleashMyUltimateForm() {
        Manager.Instantiate(ultimateForm, transform.position, transform.rotation);
        Destroy(gameObject);
    }

    /// <summary>
    /// Only state 69 (waiting) and 255 (spawning) count as free; each call during state 69 also
    /// pushes the next wander 0.2 s later.
    /// </summary>
    bool Free() {
        if(state == 254 || state == 9) {
            return false;
        }
        if(state == 69){
            timeBeforeRand += 0.2f;
        }
        return (state == 69 || state == 255);
    }
    public static bool Exists() {
        return Bear != null;
    }
    /// <summary>
    /// Returns false when there is no bear or it is busy, leaving the berry with the caller.
    /// </summary>
    public static bool NomNom(Berry nomz) {
        if(Bear == null) {
            return false;
        }
        return Bear.Nom(nomz);
    }
    /// <summary>
    /// Accepts a berry only when Free; any berry still held in nom is destroyed before the new one
    /// is taken.
    /// </summary>
    public bool Nom(Berry nomz) {
        if (!Free()) {
            return false;
        }
        if (nom != null) {
            Destroy(nom);
        }
        nom = nomz.gameObject;
        // Stopping BouncySpawn mid-growth would leave the bear small, so it takes its full size.
        if (state == 255) transform.localScale = spawnSize * Vector3.one;
        // Cancels spawning or any other running sequence so that only NomTime drives the bear.
        StopAllCoroutines();
        StartCoroutine(NomTime(nomz));
        return true;
    }



    void SS(Sprite n) {
        s.sprite = n;
    }

    /// <summary>
    /// After the fixed first point, x is uniform in [-6, 6] and y is uniform in [-3.5, -0.5] plus a
    /// product of two uniforms, which leans toward 0, giving y in [-3.5, 0.5].
    /// </summary>
    Vector3 RandomPos() {
        if (!firstRand) {
            firstRand = true;
            return new Vector3(3.7f, -3.06f, 0);
        }
        float yypos = Random.Range(-3.5f, -0.5f) + Random.Range(0f, 1f) * Random.Range(0f, 1f);
        return new Vector3(Random.Range(-6f, 6f), yypos, 0);
    }

    /// <summary>
    /// Four bites of 0.3 s each; the berry is pulled 15 percent of the way to the mouth per step
    /// and its scale halves the gap to initial * (1 - ((j + 1) / 4)^2), which is 0.9375, 0.75,
    /// 0.4375 and then 0 of its start size.
    /// </summary>
    IEnumerator NomTime(Berry nomz) {
        float value = nomz.value;
        SS(biteSprites[0]);

        // State 6 lets the wobble keep running during the bite.
        state = 6;
        float biteTime = 0.3f;
        int bites = 4;
        float initialScale = nomz.transform.localScale.z;
        for(int j = 0; j < bites; j++) {
            bool doneBite = false;
            Vector3 desSize = initialScale * (1 - Mathf.Pow((float)(j + 1) / bites, 2)) * Vector3.one;
            // With a fixed step of 0.02 s this loop runs 15 times per bite.
            for (int i = 0; i < biteTime / Time.fixedDeltaTime; i++) {
                yield return new WaitForSeconds(Time.fixedDeltaTime);
                // The bite sound plays once, on the first step of the first bite.
                if (i == 0 && j == 0) {
                    if (form == 1) {
                        transmitters[1].PlayOneShot(transmitters[0].clips[4]);
                    } else {
                        transmitters[form-1].PlayOneShot(4);
                    }
                }

                // Halfway through each bite the sprite switches; form 1 cycles frames 0, 2, 1 and
                // the other forms 0, 1, 0.
                if(!doneBite && i > biteTime / Time.fixedDeltaTime /2) {
                    doneBite = true;
                    if(form == 1) {
                        SS(biteSprites[2]);
                    } else {
                        SS(biteSprites[1]);
                    }
                }
                nomz.transform.position += (mouthPivot.transform.position - (nomz.transform.position + nomz.nomOffset)) * 0.15f;
                nomz.transform.localScale += (desSize  - (nomz.transform.localScale))*0.5f;
            }
            if (form == 1) {
                SS(biteSprites[1]);
            } else {
                SS(biteSprites[0]);
            }

        }

        // A berry worth 0 goes to BadFood with a value of 0.
        if (value > 0) {
            StartCoroutine(GoodFood(value, false));
        } else {
            StartCoroutine(BadFood(-value));
        }
    }
    /// <summary>
    /// Evolve calls this with value 0 and noFibre true, giving the happy reaction without counting
    /// a meal.
    /// </summary>
    IEnumerator GoodFood(float value, bool noFibre) {
        if(!noFibre)
        fibre += 1;
        positiveHP += value;
        print(positiveHP + "/" + positiveCutoff[form-1]);
        
        bool fail = false;
        // At form 4 the first meal that reaches the cutoff only calls Manager.StrawberryTime and
        // blocks evolving; after that, evolving needs a meal worth more than 5 while positiveHP is
        // still at the cutoff.
        if (form == 4 && positiveHP > positiveCutoff[3] - 0.01f) {
            if (!readyForStrawberry) {
                readyForStrawberry = true;
                fail = true;
                Manager.StrawberryTime();
            }else if (value > 5f) {
                fail = false;
            } else {
                fail = true;
            }
        }
        // The 0.01 margin lets, for example, 9.995 reach a cutoff of 10; state 9 stops the state
        // machine while Evolve runs.
        if (positiveHP > positiveCutoff[form-1] - 0.01f && !fail) {
            positiveHP = 0;
            state = 9;
            StartCoroutine(Evolve());
        } else {
            if (form == 1) {
                transmitters[1].PlayOneShot(transmitters[0].clips[7]);
            } else {
                // At form 5 no sound is played.
                if(form !=5)
                    transmitters[form - 1].PlayOneShot(7);
            }
            SS(happySprites[1]);
            SetOscillationRate(3f, true);
            // State 4 is set before the wait, so the state machine starts a rest while the happy
            // sprite shows for 1.2 s.
            state = 4;

            yield return new WaitForSeconds(1.2f);
            SetOscillationRate(1f, false);
            SS(happySprites[0]);
        }


    }

    /// <summary>
    /// Each check against the negative cutoff ends the sequence at once, without changing form.
    /// </summary>
    IEnumerator Evolve() {
        invincible = true;
        if (negativeHP > negativeCutoff[form-1]) {
            yield break;
        }
        yield return new WaitForSeconds(0.2f);
        if(form == 1) {
        transmitters[1].PlayOneShot(transmitters[0].clips[6]);
        } else {
            // Any exception from playing clip 6 is swallowed so the evolve animation still runs.
            try {
                transmitters[form - 1].PlayOneShot(6);
            }catch { }
        }
        for(int i =0; i < evolveSprites.Length; i++) {
            SS(evolveSprites[i]);
            if (negativeHP > negativeCutoff[form-1]) {
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
            if (negativeHP > negativeCutoff[form-1]) {
                yield break;
            }
            if(form == 1 && i == 2) {
                s.GetComponent<AutoSort>().mod = 0;
            }
        }

        // Increments the field and applies it; at 5 the object is replaced, so the sequence stops.
        if(SetForm(++form) >= 5) {
            yield break;
        }
        // positiveHP was reset to 0, so this normally just plays the happy reaction in the new
        // form.
        StartCoroutine(GoodFood(0, true));
        state = 4;
        invincible = false;

    }

    /// <summary>
    /// Returns false without effect while invincible, flashing or dead; otherwise ends any running
    /// sequence and drops the berry being eaten.
    /// </summary>
    public bool TakeDmg(float value, bool fromLeft) {
        if (Invincible()) {
            return false;
        }
        
        flashing = true;
        negativeHP += value;
        if (state == 255) transform.localScale = spawnSize * Vector3.one;
        state = 9;
        if(nom != null) {
            Destroy(nom);
        }
        StopAllCoroutines();
        // Death needs strictly more than the cutoff; with a cutoff of 3, hits of 1.5 leave 1.5 and
        // 3.0 alive, and the third hit, at 4.5, kills.
        if (negativeHP > negativeCutoff[form - 1]) {
            dead = true;
            StartCoroutine(Die());
        } else {
            StartCoroutine(Hurt(fromLeft));
        }
        return true;
     
    }

    bool Invincible() {
        return (invincible || flashing || dead);
    }

    /// <summary>
    /// Knockback starts at 2.5 units per second down and away from the hit (to +x when hit from the
    /// left) and loses 10 percent each fixed step for 0.8 s; the bear stays immune for a further
    /// second.
    /// </summary>
    IEnumerator Hurt(bool fromLeft) {
        SS(attackedSprites[0]);
        SetOscillationRate(0.5f, true);
        state = 254;

        Vector3 vel = new Vector2((fromLeft) ? 1 : -1, -1);
        vel *= 2.5f;
        try {
            transmitters[form - 1].PlayOneShot(9);
        }catch { }
        for(float i = 0;i < 0.8f; i += Time.fixedDeltaTime) {
            vel *= 0.9f;
            transform.position += vel * Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }


        yield return new WaitForSeconds(1f);
        SS(happySprites[0]);
        flashing = false;
        state = 0;


    }
    /// <summary>
    /// value arrives already positive; flashing blocks hits through both 1.2 s sick stages, and the
    /// death check waits until both are done.
    /// </summary>
    IEnumerator BadFood(float value) {
        if(form == 1) {
            transmitters[1].PlayOneShot(transmitters[0].clips[5]);
        } else {
            transmitters[form - 1].PlayOneShot(5);
        }
        
        flashing = true;
        negativeHP += value;
        SS(sickSprites[0]);
        SetOscillationRate(0.5f, true);
        state = 254;


        yield return new WaitForSeconds(1.2f);
        SS(sickSprites[1]);
        yield return new WaitForSeconds(1.2f);

        if (negativeHP > negativeCutoff[form-1]) {
            StartCoroutine(Die());
        } else {
            state = 0;
            SetOscillationRate(1f, false);
            SS(happySprites[0]);
        }
        flashing = false;



    }

    /// <summary>
    /// Forms above 1 tip the whole object to 90 degrees; form 1 turns only its sprite to 175
    /// degrees. Both then fade out, leave a gravestone and destroy the object.
    /// </summary>
    IEnumerator Die() {
      
        dead = true;
        SS(deadSprites[0]);
        if(form > 1) {
            while (true) {
                // Slerp at 0.1 only approaches its target, so the loop ends past 85 degrees and
                // snaps the rest of the way.
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, 90), 0.1f);
                yield return new WaitForFixedUpdate();
                // Folds the angle into [0, 360) before testing it.
                float angz = (transform.rotation.eulerAngles.z % 360 + 360) % 360;
                if (angz > 85) {
                    transform.rotation = Quaternion.Euler(0, 0, 90);
                    break;
                }
            }
            while (s.color.a > 0.02f) {
                s.color = s.color.LTransparent(0.05f);
                yield return new WaitForFixedUpdate();
            }
            Manager.m.Gravestone(transform.position);
            Destroy(gameObject);

        } else {

            while (true) {
                float oldz = s.transform.rotation.eulerAngles.z;
                s.transform.rotation = Quaternion.Slerp(s.transform.rotation, Quaternion.Euler(0, 0, 175), 0.1f);
                float newz = s.transform.rotation.eulerAngles.z;
                float diff = Mathf.Abs(oldz - newz);
                diff *= Mathf.Deg2Rad;
                // Rolls left by arc length: the turn this step in radians times a radius of 0.3 to
                // 0.45 (0.45 at 90 degrees).
                float radiusAtThisPoint = 0.3f + 0.15f * Mathf.Pow(Mathf.Sin(newz * Mathf.Deg2Rad), 2);
                float tractionDistance = diff * radiusAtThisPoint;
                
                
                transform.position += new Vector3(-tractionDistance, 0, 0);

                

                yield return new WaitForFixedUpdate();
                float angz = (s.transform.rotation.eulerAngles.z % 360 + 360) % 360;
                if (angz > 174) {
                    s.transform.rotation = Quaternion.Euler(0, 0, 175);
                    break;
                }
            }
            // Each step applies LTransparent(0.05) until alpha is no more than 0.02.
            while (s.color.a > 0.02f) {
                s.color = s.color.LTransparent(0.05f);
                yield return new WaitForFixedUpdate();
            }
            Manager.m.Gravestone(transform.position);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Both the current and the desired rate take the new value at once, whatever the second
    /// argument is.
    /// </summary>
    public void SetOscillationRate(float val, bool hard) {
        oscillationRate = val;
        desiredOscillationRate = val;
        
    }

    /// <summary>
    /// Registers this instance as the shared Bear; a new instance still has form 0, so it gets form
    /// 1.
    /// </summary>
    private void Awake() {
       

        s = GetComponentInChildren<SpriteRenderer>();
        Bear = this;
        if(form == 0) {
            SetForm(1);
        }
        SetOscillationRate(1, true);
        sT = Time.time;
        dead = false;
        flashing = false;
        StartCoroutine(BouncySpawn());
    }

    /// <summary>
    /// Damped spring from scale 0 to the starting size; z is read as the size because walking
    /// negates x to face left.
    /// </summary>
    IEnumerator BouncySpawn() {
        state = 255;
        float finalSize = spawnSize = transform.localScale.z;
        transform.localScale = Vector3.zero;
        float velocity = 0;
        while (true) {
            yield return new WaitForFixedUpdate();
            // At a 0.02 s step with a size of 1, the first step gives velocity 2.5, then 2.125
            // after damping, and the scale grows by 0.0425.
            velocity += (finalSize - transform.localScale.z) * 0.05f /  Time.fixedDeltaTime;
            velocity *= 0.85f;
            transform.localScale += velocity * Time.fixedDeltaTime * Vector3.one;
            // Ends only when both speed and error are under 0.01, then snaps to the exact size.
            if(Mathf.Abs(velocity) < 0.01f) {
                if(Mathf.Abs(finalSize - transform.localScale.z) < 0.01f) {
                    transform.localScale = finalSize * Vector3.one;
                    break;
                }
            }
        }

        yield return new WaitForSeconds(1.5f);
        // After the pause it starts wandering, unless a meal or a hit has changed state.
        if(state == 255) {
            state = 1;
        }

    }

    void DeadStateMachine() {

    }
    private void FixedUpdate() {
        if (dead) {
            DeadStateMachine();
        } else {
            StateMachine();
        }
        if (form == 1) {
            // yy equals sin squared of twice the sprite's angle in half-angle form: 0 when upright
            // or upside down and 1 at 90 degrees, lifting the form 1 sprite from 0.362 to 0.488.
            float yy = 0.5f - 0.5f * Mathf.Cos(s.transform.eulerAngles.z * Mathf.Deg2Rad * 2);
            s.transform.localPosition = new Vector3(0, 0.362f + 0.126f * yy, 0);
        }
    }
    /// <summary>
    /// Cases that return skip the idle wobble at the end; break, and any state not listed here such
    /// as 254 or 255, fall through to it.
    /// </summary>
    void StateMachine() {
        switch (state) {
            case 1:
                desiredPos = RandomPos();
                // Gives 2 (roll) for form 1, and 12, 22 and 32 (walk) for forms 2, 3 and 4.
                state = (byte)(2 + (10* (form -1)));
                walkCounter = 0;
                if (form == 1) {
                    transmitters[0].SetLoop(true, false);
                }
                return;

            case 12: case 22: case 32: case 42: case 52:
                // Faces the target by the sign of x and keeps the size taken from z.
                transform.localScale = new Vector3((desiredPos.x > transform.position.x) ? 1 : -1, 1, 1) * transform.localScale.z;


                Vector2 dir = ((Vector2)(desiredPos - transform.position)).normalized;

                // Walk speed is 6, 5 for form 3 and about 4.29 for form 4; v closes 10 percent of
                // the gap each step.
                float mag = 6f;
                if (form == 3) {
                    mag /= 1.2f;
                } else if (form == 4) {
                    mag /= 1.4f;
                }
                v += (dir * mag - v) * 0.1f;
                // On arrival state 4 is set, but this step still moves through case 14.
                if (Vector2.Distance(desiredPos, transform.position) < 0.4f) {
                    state = 4;
                }

                goto case 14;

            case 13:
                goto case 14;

            case 14:
                // At speed 6 the counter gains 7.2 per step, so a new frame comes about every 5.6
                // steps (every 40 units).
                walkCounter += v.magnitude * 1.2f;
                // Damping makes v fade after arrival, so the waiting states that also run this
                // case coast to a stop.
                v *= 0.9f;
                
                
                transform.position += (Vector3)v * Time.fixedDeltaTime;
                int prevframe = frame;
                frame = Mathf.RoundToInt((walkCounter / 40f)) % walkSprites.Length;
                if (prevframe != frame) {
                    FootstepCheck(frame);
                }
                SS(walkSprites[frame]);
                // Above 1 unit per second the sprite sways up to 15 degrees and hops up to 0.2;
                // slower, it eases back to upright and rest.
                if(v.magnitude > 1f) {
                    float sin = Mathf.Sin(walkCounter * Mathf.PI * 0.01f);
                    float cos = Mathf.Cos(walkCounter * Mathf.PI * 0.01f);
                    Quaternion newz = Quaternion.Euler(0, 0, (15 * sin));
                    s.transform.rotation = Quaternion.Slerp(s.transform.rotation, newz, 0.2f);
                    s.transform.localPosition = new Vector3(0, 0.2f *Mathf.Abs(cos), 0);

                } else {
                    SS(happySprites[0]);
                    Quaternion newz = Quaternion.identity;
                    s.transform.rotation = Quaternion.Slerp(s.transform.rotation, newz, 0.1f);
                    
                    s.transform.localPosition *= 0.9f;

                }





                return;


            // Target spin is 5 degrees per step (250 degrees per second at 0.02 s), negative when
            // moving right; travel per step is 0.55 * |angVel| * dt squared * (1 to 1.2), about
            // 0.055 units at those numbers.
            case 2: //rand rotate
                Vector3 normDir = ((Vector2)(desiredPos - transform.position)).normalized;
                float spin = -1;
                if (desiredPos.x < transform.position.x) {
                    spin = 1;
                }
                spin *= 5;
                angVel += ((spin / Time.fixedDeltaTime) - angVel) * 0.1f;

                s.transform.Rotate(0, 0, angVel * Time.fixedDeltaTime);

                float mul = 1 + 0.2f * Mathf.Pow(Mathf.Cos(Mathf.Deg2Rad * s.transform.rotation.eulerAngles.z), 2);
                mul *= 0.55f * Mathf.Abs(angVel) * Time.fixedDeltaTime;
                transform.position += mul * normDir * Time.fixedDeltaTime;

                // eulerAngles.z lies in [0, 360), so the end angle is 360 for positive spin and 0
                // for negative.
                if (Vector3.Distance(desiredPos, transform.position) < 0.5f) {
                    endDir = normDir;
                    state = 3;
                    if (angVel > 0) {
                        desAng = Mathf.Ceil(s.transform.rotation.eulerAngles.z / 360) * 360;
                        phase = 0;
                    } else {
                        desAng = Mathf.Floor(s.transform.rotation.eulerAngles.z / 360) * 360;
                        phase = Mathf.PI;
                    }

                }

                return;



            case 3: //rand rotating
                // Spring pulls the angle toward desAng with 10 percent damping per step; travel
                // continues along the last direction.
                angVel += (Mathf.Deg2Rad * (desAng - (((s.transform.rotation.eulerAngles.z)) % 360)) * 0.2f) / Time.fixedDeltaTime;
                angVel *= 0.9f;
                float mult = 1 + 0.2f * Mathf.Pow(Mathf.Cos(Mathf.Deg2Rad * s.transform.rotation.eulerAngles.z), 2);
                s.transform.Rotate(0, 0, angVel * Time.fixedDeltaTime);

                mult *= 0.55f * Mathf.Abs(angVel) * Time.fixedDeltaTime;
                transform.position += mult * endDir * Time.fixedDeltaTime;
                // ang is the distance from upright in degrees, from 0 to 180.
                float ang = (s.transform.rotation.eulerAngles.z % 360 + 360) % 360;

                if (ang > 180) {
                    ang -= 360;
                }
                ang = Mathf.Abs(ang);

                // The roll sound stops within 15 degrees of upright, before the roll settles.
                if (ang < 15) {
                    transmitters[0].SetLoop(false, false);
                }
               
                // Settles within 6 degrees and under 3000 degrees per second; sT shifts 0.1 s back
                // so the wobble starts slightly into its cycle.
                if (ang < 6 && Mathf.Abs(angVel) < 3000) {
                    state = 4;
                    sT = Time.time - 0.1f;
                }
                return;

            case 4: //resting
                // A rest lasts 3.1 to 4.5 s before state 69 starts the next wander.
                timeBeforeRand = Time.time + Random.Range(3.1f, 4.5f);
                state = 0;
                return;

            case 6: //biting
                break;
            case 9:
                return;

            case 0:
                // Form 1 drops at once and hops toward x = 0 with velocity (±7, 10) and spin -v.x
                // * 5.4, about ±37.8 rad/s; the other forms drop on step 30 of state 62.
                if (fibre > 0 && Random.value < fibre / 10f) {
                    state = 62;
                    fibre = 0;
                    counter = 0;
                    shitPosition = transform.position;
                    SS(shitSprites[0]);
                    if (form == 1) {
                        Shit();
                        v = new Vector3(7 * (transform.position.x > 0 ? -1 : 1), 10, 0);
                        w = -v.x * 5.4f;

                    }
                    goto case 68;
                } else {
                    state = 69;
                }


                return;
            // For form 1, gravity is 15 down, with 8 percent drag on v and 9.2 percent on spin;
            // vertical speed is zeroed once below the starting height.
            case 62: //dropping shit
                if (form == 1) {
                    v += new Vector2(0, -15) * Time.fixedDeltaTime;
                    v *= 0.92f;
                    w *= 0.908f;
                    s.transform.Rotate(0, 0, (180 / Mathf.PI * w) * Time.fixedDeltaTime);
                    if (transform.position.y < shitPosition.y) {
                        v.y = 0;
                    }
                    transform.position += (Vector3)v * Time.fixedDeltaTime;
                }else {
                    if(counter == 30) {
                        SS(shitSprites[1]);
                        Shit();
                    }
                }


                // Form 1 leaves after 71 steps and the others after 91, going back to state 1.
                if (form == 1) {
                    if ((++counter) > 70) {
                        SS(happySprites[0]);
                        state = 1;
                    }
                }else if ((++counter) > 90) {
                    SS(happySprites[0]);
                    state = 1;
                }


                return;

            // Forms 2 to 4 coast through case 14 while waiting; form 1 and form 5 wobble instead.
            case 69:
                if(Time.time > timeBeforeRand) {
                    state = 1;
                }
                goto case 68;
            case 68:
                if (form >= 2 && form <= 4) {
                    goto case 14;
                }
                break;

            

        }



        // At rate 1 a wobble cycle takes about 2.51 s; Quaternion.EulerAngles takes radians, so
        // the tilt target is ±PI/24, which is 7.5 degrees.
        float ang1 = (Time.time - sT) * 2.5f * oscillationRate + phase;
        float s1 = Mathf.Sin(ang1);

        s.transform.rotation = Quaternion.Slerp(s.transform.rotation, Quaternion.EulerAngles(0, 0, Mathf.PI * s1 / 24), 0.1f);
        // Sideways sway that cancels over a full cycle.
        transform.position += new Vector3(-0.17f * Mathf.Cos(ang1 - 0.2f) * Time.fixedDeltaTime, 0, 0);

    }

    private void Update() {
        DevShit();
    }

    /// <summary>
    /// Writes state, form and both HP totals against their cutoffs to the Manager's text each
    /// frame.
    /// </summary>
    void DevShit() {
        Manager.m.t.text = Time.time + "\nstate:" + state + "\ndead:" + dead + "\ninvin:" +invincible + "\nform:" + form;
        Manager.m.t.text += "\n-hp:" + negativeHP + "/" + negativeCutoff[form - 1] + "\n+hp:" + positiveHP + "/" + positiveCutoff[form - 1] + "\ncounter:" + counter;
    }

}
