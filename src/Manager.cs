/*
 * Runs the game's progression as a singleton held in m: the byte state decides what Update spawns,
 * with plants while 1–4 and birds while 2–4. PostEgg, StartBirdSpawn, StrawberryTime, Gravestone
 * and FinalForm move it between stages. A death places a gravestone, resets state to 0, makes
 * birds flee and lays a new egg four seconds later. The ending goes through Spam, which opens
 * prompts at shrinking intervals and then calls BSOD to show the end screen, while every spawn
 * passes through the static Instantiate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Manager : MonoBehaviour
{
	public GameObject egg, bird, strawberry, gravestone;
	[HideInInspector]
	public List<GameObject> gravestones;
	
	public List<Bird> birds;
	
	public enum SkipTo
	{
		normalGameplay, eggHatched, form2, form3, form4, end
	}
	
	public SkipTo skipTo;
	public TextMesh t;
	
	public static Manager m;
	
	/// <summary>
	/// after death
	/// </summary>
	public void Gravestone(Vector3 pos)
	{
		if (gravestones == null)
			gravestones = new List<GameObject>();
		
		GameObject a = Instantiate(gravestone, pos, Quaternion.identity);
	
		gravestones.Add(a);
		StartCoroutine(RenewLife());
	}
	void AnimalsFlee()
	{
		birds.ForEach(x => x.Flee());
	}
	
	public void FinalForm()
	{
		AnimalsFlee();
		
		// 6 lies outside both spawn ranges checked in Update, so no further plants or birds
		// appear.
		state = 6;
	}
	public void DespawnBird(Bird b)
	{
		birds.Remove(b);
		Destroy(b.gameObject);
		// Passing false keeps state unchanged and schedules the next bird 10–16 s out; Update
		// spawns it only while the count is under the limit.
		StartBirdSpawn(false);
	}
	
	public void StartBirdSpawn(bool startNow)
	{
		if (startNow)
		{
			state = 2;
		}
		
		if (startNow)
			spawnBirdTime = Time.time + UnityEngine.Random.Range(2f, 4f);
		else
			spawnBirdTime = Time.time + UnityEngine.Random.Range(10f, 16f);
	}
	
	IEnumerator RenewLife()
	{
		// State 0 halts plant and bird spawning until the new egg moves the game on.
		state = 0;
		AnimalsFlee();
		
		yield return new WaitForSeconds(4);
		SpawnEgg();
	}
	
	void Skip()
	{
		switch (skipTo)
		{
			case SkipTo.normalGameplay:
				break;
			case SkipTo.eggHatched:
				SkipEgg();
				break;
			case SkipTo.form2:
				SkipEgg();
				RudeBear.SetForm(2);
				break;
			case SkipTo.form3:
				SkipEgg();
				RudeBear.SetForm(3);
				break;
			case SkipTo.form4:
				SkipEgg();
				RudeBear.SetForm(4);
				break;
			case SkipTo.end:
				SkipEgg();
				RudeBear.SetForm(5);
				break;
			default:
				break;
		}
	}
	
	void SkipEgg()
	{
		Egg e = FindObjectOfType(typeof(Egg)) as Egg;
		e.Skip();
		state = 1;
	}
	public void PostEgg()
	{
		state = 1;
		
		spawnPlantTime = Time.time + 4;
	}
	public static void Quit()
	{
		m.StartCoroutine(QuitGame());
	}
	static IEnumerator QuitGame()
	{
		ButtonFunction.menuOver = true;
		SpriteRenderer[] allS = FindObjectsOfType(typeof(SpriteRenderer)) as SpriteRenderer[];
		
		float remaining = 1f;
		
		yield return new WaitForSeconds(0.1f);
		
		float fadeVal = 0.94f;
		
		// Set before the fade so that the static Instantiate returns null for every spawn from
		// here on.
		doNotSpawnNewShit = true;
		// Each pass scales volume and sprite alphas by 0.94; remaining drops below 0.01 after 75
		// passes (0.94^75 ≈ 0.0097), and then the application quits.
		while (remaining > 0.01f)
		{
			remaining *= fadeVal;
			
			// Any exception in a pass is caught and ignored, so the fade still runs through to the
			// quit.
			try
			{
				AudioListener.volume *= fadeVal;
				
				for (int i = 0; i < allS.Length; i++)
				{
					if (allS[i] != null)
					allS[i].color = allS[i].color.Alpha(allS[i].color.a * fadeVal);
				}
			}
			catch
			{
				
			}
			
			yield return new WaitForFixedUpdate();
		}
		
		Application.Quit();
	}
	public static GameObject Instantiate(GameObject g, Vector3 position, Quaternion r)
	{
		// Hides Object.Instantiate inside this class; callers get null while doNotSpawnNewShit is
		// set, which SpawnBird checks for.
		if (doNotSpawnNewShit)
		{
			return null;
		}
		else return UnityEngine.Object.Instantiate(g, position, r);
	}
	
	public GameObject[] plant0;
	
	void Awake()
	{
		m = this;
		
		state = 0;
		
		string version = System.Environment.OSVersion.Version.ToString();
		
		// win7 is true only when the OS version string starts with "6.1"; it chooses which BSOD
		// object and prompt set are used.
		win7 = version.StartsWith("6.1");
		
		bsod = win7 ? bsodWin7 : bsodWin10;
		prompts = win7 ? promptsWin7 : promptsWin10;
		birds = new List<Bird>();
		// The egg is spawned before Skip so that SkipEgg can find it with FindObjectOfType.
		SpawnEgg();
		
		Skip();
		AudioListener.volume = 0.5f;
		
		if (t != null)
			t.GetComponent<MeshRenderer>().enabled = false;
	}
	
	[HideInInspector]
	public GameObject bsod;
	public GameObject bsodWin10, bsodWin7;
	[HideInInspector]
	public GameObject[] prompts;
	public GameObject[] promptsWin10;
	public GameObject[] promptsWin7;
	public byte state;
	
	float spawnPlantTime, spawnBirdTime;
	
	void SpawnEgg()
	{
		Instantiate(egg, egg.transform.position, egg.transform.rotation);
	}
	
	bool win7;
	
	public static bool doNotSpawnNewShit;
	
	IEnumerator FormSpam()
	{	
		float wait = 0.6f;
		
		// Waits shrink by 0.82 per prompt (0.6, 0.492, 0.403 s and so on), and sortingOrder -300 +
		// i draws each new prompt above the earlier ones.
		for (int i = 0; i < prompts.Length; i++)
		{
			yield return new WaitForSeconds(wait);
			prompts[i].SetActive(true);
			prompts[i].GetComponent<SpriteRenderer>().sortingOrder = -300 + i;
			
			wait *= 0.82f;
			
			TransparentWindow.t.PING();
			
			Deeco.PlayOneShot(0);
		}
		
		// Cleared before BSOD runs, which has its own alreadyBSOD guard.
		alreadySpam = false;
		
		yield return new WaitForSeconds(0.2f);
		
		BSOD();
	}
	
	
	bool alreadyBSOD, alreadySpam;
	
	public GameObject endScreen;
	
	IEnumerator GoBSOD()
	{
		// Captured so that the listener volume can be restored afterwards on the non-win7 path.
		float aLVol = AudioListener.volume;
		
		TransparentWindow.t.BSOD(win7);
			Cursor.visible = false;
		
		bsod.SetActive(true);
		
		foreach (GameObject o in prompts)
		{
			o.SetActive(false);
		}
		
		yield return new WaitForSeconds(4);
		
		MonsterRudeBear bear = FindObjectOfType(typeof(MonsterRudeBear)) as MonsterRudeBear;
		if (bear != null)
		bear.transform.position = new Vector3(0.31f, 0.96f, 0f);
		
		endScreen.SetActive(true);
		bsod.SetActive(false);
		
		alreadyBSOD = false;
		
		Cursor.visible = true;
		// On the win7 path TransparentWindow is asked to Unmute instead of restoring the listener
		// volume.
		if (win7)
			TransparentWindow.t.Unmute();
		else
			AudioListener.volume = aLVol;
	}
	
	public void BSOD()
	{
		if (alreadyBSOD) return;
		
		alreadyBSOD = true;
		
		StartCoroutine(GoBSOD());
	}
	
	public void Spam()
	{
		if (alreadySpam) return;
		
		alreadySpam = true;
		
		StartCoroutine(FormSpam());
	}
	
	void SpawnPlant()
	{
		if (state == 3)
		{
			// The interval is added to the previous deadline, not to Time.time, so a deadline left
			// far in the past makes Update spawn once per frame until it catches up.
			spawnPlantTime += UnityEngine.Random.Range(10f, 15f);
			
			//spawn strawb
			Instantiate(strawberry, RandomPos(), Quaternion.identity);
		}
		else
		{
			spawnPlantTime += UnityEngine.Random.Range(3f, 5);
		
			Instantiate(plant0[UnityEngine.Random.Range(0, plant0.Length)], RandomPos()
			, Quaternion.identity);
		}
	}
	
	void SpawnBird()
	{
		// Birds enter 15 units left or right of the origin at height 8.
		GameObject b = Instantiate(bird, new Vector3((UnityEngine.Random.Range(0,2) == 0 ? 1 : -1) * 15, 8, 0), Quaternion.identity);
		if (b == null) return;
		birds.Add(b.GetComponent<Bird>());
	}
	
	Vector3 RandomPos()
	{
		return new Vector3(UnityEngine.Random.Range(-8f,8f), UnityEngine.Random.Range(-5f, 4f), 0f);
	}
	// Update is called once per frame
	void Update()
	{
		if (state >= 1 && state < 5)
		if (Time.time > spawnPlantTime)
		{
			SpawnPlant();
		}
		
		if (state >= 2 && state < 5)
		{
			// One bird at a time in states 2 and 3, two in state 4.
			int maxBirds = state > 3 ? 2 : 1;
			if (birds.Count < maxBirds)
			if (Time.time > spawnBirdTime)
			{
				SpawnBird();
			}
		}
		// Shift+Ctrl+K toggles the MeshRenderer of t, which Awake hides at start.
		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftControl) &&
		Input.GetKeyDown(KeyCode.K))
		{
			MeshRenderer m = t.GetComponent<MeshRenderer>();
				m.enabled = !m.enabled;
		}
	}
	
	public static void StrawberryTime()
	{
		// The first strawberry comes 7 s after this, and SpawnPlant then spaces them 10–15 s
		// apart.
		m.spawnPlantTime = Time.time + 7;
		m.state = 3;
	}
}
