/*
 * Plays the game scene end to end through mouse and key input sent to the host, then checks
 * sprites, sounds, positions and readout values. GamePlay turns that input into frame-stepped
 * helpers: Until polls a condition once per 1/60 s frame, Click, Grab and Let press and release
 * the mouse, and Offer and Feed drag a berry to the creature's mouth; GameTests and GameRulesTests
 * build on them. A shared cursor position lets Hold move a held berry relative to where the mouse
 * already is. Each test starts by booting the scene, often skipping ahead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using SkipTo = Manager.SkipTo;

/// <summary>The Game scene (1) played through the host's input; the creature read from the readout.</summary>
public abstract class GamePlay : Play
{
	/// <summary>
	/// One frame at 60 frames a second; Until and the input helpers step time by it.
	/// </summary>
	protected const float Frame = 1 / 60f;
	static Vector2 cursor;

	protected static void Game(SkipTo skip)
	{
		Boot(1, skip);
		Wait(Frame);
	}

	/// <summary>
	/// Checks done before each step, so it returns true on the first frame it holds; after about
	/// seconds × 60 frames one last check runs, so a condition met on the final frame still counts.
	/// A done that always returns false just lets the time pass.
	/// </summary>
	protected static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds; t += Frame)
		{
			if (done()) return true;
			Wait(Frame);
		}
		return done();
	}

	protected static void Mouse(Vector2 p)
	{
		cursor = p;
		GameHost.Mouse(p.x, p.y);
	}

	/// <summary>
	/// The button is down for one frame and up in the next, so the game sees one press and one
	/// release.
	/// </summary>
	protected static void Click(Vector2 p)
	{
		Mouse(p);
		GameHost.MouseButton(true);
		Wait(Frame);
		Let();
	}

	protected static void Let()
	{
		GameHost.MouseButton(false);
		Wait(Frame);
	}

	/// <summary>
	/// Presses on the component's position and leaves the button down, so later Mouse or Hold calls
	/// drag it until Let.
	/// </summary>
	protected static void Grab(Component c)
	{
		Mouse(c.transform.position);
		GameHost.MouseButton(true);
		Wait(2 * Frame);
	}

	/// <summary>Moves the cursor so the held berry's bitten point comes to `at`.</summary>
	protected static void Hold(Berry b, Vector3 at) => Mouse(cursor + (Vector2)(at - b.transform.position - b.nomOffset));

	/// <summary>Grabs b (unless held) and holds it dx right of the mouth; true once the creature took it.</summary>
	protected static bool Offer(Berry b, float dx, float seconds)
	{
		var mc = b.GetComponent<MouseControllable>();
		if (!mc.controlled) Grab(b);
		Assert.True(mc.controlled);
		// The mouth position is taken anew each frame, so the berry follows a moving mouth; the
		// berry turning uncontrollable counts as taken.
		return Until(() =>
		{
			if (!mc.controllable) return true;
			Hold(b, RudeBear.MouthPos() + new Vector3(dx, 0));
			return false;
		}, seconds);
	}

	/// <summary>Offers b at the mouth until taken, lets go and waits out the bites.</summary>
	protected static void Feed(Berry b)
	{
		Assert.True(Offer(b, 0, 10), "not eaten");
		Let();
		// State "6" follows a bite; Feed returns only once it has cleared, within 4 s.
		Assert.True(Until(() => Read("state") != "6", 4));
	}

	/// <summary>Waits out the creature's spring in (state 255).</summary>
	protected static void Grown() => Assert.True(Until(() => Read("state") != "255", 4));

	protected static Berry Strawberry(float x = -4, float y = 1)
	{
		Grown();
		// Copies the Manager's strawberry prefab at (x, y), then waits up to 2 s until it can be
		// grabbed.
		var b = Manager.Instantiate(Manager.m.strawberry, new Vector3(x, y), Quaternion.identity).GetComponent<Berry>();
		Assert.True(Until(() => b.GetComponent<MouseControllable>().controllable, 2));
		return b;
	}

	protected static Berry Dropping(float x = -4, float y = -1)
	{
		Grown();
		// Copies the first entry of the creature's shit array; unlike Strawberry it returns
		// without waiting for the copy to be grabbable.
		return Manager.Instantiate(Object.FindObjectOfType<RudeBear>().shit[0], new Vector3(x, y), Quaternion.identity).GetComponent<Berry>();
	}

	/// <summary>A grabbable berry still on a plant (and clear of the buttons up top), waiting for one to grow.</summary>
	protected static Berry PlantBerry()
	{
		Grown();
		Berry b = null;
		Assert.True(Until(() => (b = Object.FindObjectsOfType<Berry>().FirstOrDefault(x => x.transform.parent != null
			&& x.transform.position.y < 3.8f && x.GetComponent<MouseControllable>().controllable)) != null, 8));
		return b;
	}

	protected static List<string> Played(string obj) => Played(GameObject.Find(obj));
	protected static List<string> Played(Component c) => Played(c.gameObject);
	/// <summary>
	/// Names of the clips the object's AudioSource played, in order; the string overload needs an
	/// object of that name.
	/// </summary>
	protected static List<string> Played(GameObject g) => g.GetComponent<AudioSource>().played.Select(c => c.name).ToList();
	protected static string SpriteOf(GameObject g) => g.GetComponentInChildren<SpriteRenderer>().sprite.name;
}

public class GameTests : GamePlay
{
	[Fact]
	public void J1_EggHatchesTheCreature()
	{
		Boot(1);
		Wait(0.1f);
		var egg = GameObject.Find("Egg(Clone)");
		var sound = egg.GetComponent<AudioSource>();
		Assert.InRange(egg.transform.localScale.z, 0.01f, 0.9f);
		var seen = new List<string> { SpriteOf(egg) };
		// Adds each sprite change until a RudeBear exists, so the list holds every egg frame once,
		// in order.
		Assert.True(Until(() =>
		{
			if (seen.Last() != SpriteOf(egg)) seen.Add(SpriteOf(egg));
			return Object.FindObjectOfType<RudeBear>() != null;
		}, 10));
		Assert.Equal(new[] { "egg", "egg crack 1", "egg crack 2", "egg crack 3", "egg crack 4" }, seen);
		// every shell piece flies out on every fixed step
		var pieces = Enumerable.Range(1, 3).Select(i => GameObject.Find("Shell " + i).transform).ToList();
		var start = pieces.Select(p => p.position).ToList();
		Wait(0.1f);
		for (int i = 0; i < 3; i++)
			Assert.True(Vector2.Distance(start[i], pieces[i].position) > 0.6f, "shell " + (i + 1) + " moved " + Vector2.Distance(start[i], pieces[i].position));
		Assert.Equal("1", Read("form"));
		Assert.False(egg.GetComponent<SpriteRenderer>().enabled);
		var shell = GameObject.Find("Shell 1").GetComponent<SpriteRenderer>();
		Assert.True(shell.enabled);
		Assert.Equal(0, Manager.m.state);
		Assert.True(Until(() => Manager.m.state == 1, 6));
		Assert.True(shell.color.a < 0.1f);
		Assert.Equal(new[] { "egg wobble", "egg crack", "egg wobble", "egg crack", "egg wobble", "egg hatch", "egg pop", "shell fade" },
			sound.played.Select(c => c.name));
		Wait(0.1f);
		Assert.Null(GameObject.Find("Egg(Clone)"));
		Assert.Null(GameObject.Find("Shell 1"));
		// plants start 4 s after the hatch
		Wait(3.7f);
		Assert.Empty(Object.FindObjectsOfType<Plant>());
		Wait(0.4f);
		Assert.Single(Object.FindObjectsOfType<Plant>());
	}

	[Fact]
	public void J2_PlantsGrowOfferBerriesAndWither()
	{
		Game(SkipTo.eggHatched);
		var plant = Object.FindObjectOfType<Plant>();
		var berries = plant.GetComponentsInChildren<MouseControllable>();
		Assert.Equal(3, berries.Length);
		float before = 0;
		// before keeps the plant's y scale from the last frame berry 0 was still locked; it must
		// be 0.2 to 0.8, and above 0.8 once all three are grabbable.
		Assert.True(Until(() =>
		{
			if (!berries[0].controllable) before = plant.transform.localScale.y;
			return berries.All(b => b.controllable);
		}, 2));
		Assert.InRange(before, 0.2f, 0.8f);
		Assert.True(plant.transform.localScale.y > 0.8f);
		// one berry taken off: the plant locks only those still on it
		Grab(berries[0]);
		// With berry 0 held off the plant, the other two lock within 7 s and the plant goes within
		// 2 s more, taking berry 1 but not berry 0.
		Assert.True(Until(() => !berries[1].controllable, 7));
		Assert.False(berries[2].controllable);
		Assert.True(berries[0].controllable);
		Assert.True(Until(() => plant == null, 2));
		Assert.True(berries[0] != null && berries[1] == null);
		Let();
		// a plant every 3 to 5 s, each at its own spot
		var plants = Object.FindObjectsOfType<Plant>().ToDictionary(p => p, p => float.NaN);
		// Runs the full 14 s, stamping each new plant's first frame; plants already there keep NaN
		// and stay out of the counts.
		Until(() =>
		{
			foreach (var p in Object.FindObjectsOfType<Plant>())
				if (!plants.ContainsKey(p)) plants[p] = Time.time;
			return false;
		}, 14);
		Assert.InRange(plants.Values.Count(t => !float.IsNaN(t)), 3, 5);
		var times = plants.Values.Where(t => !float.IsNaN(t)).OrderBy(t => t).ToList();
		for (int i = 1; i < times.Count; i++)
			Assert.InRange(times[i] - times[i - 1], 2.95f, 5.05f);
		// Every plant seen, old or new, needs its own position, compared by exact Vector3
		// equality.
		Assert.Equal(plants.Count, plants.Keys.Select(p => p.transform.position).Distinct().Count());
	}

	[Fact]
	public void J3_MouseDragsAndDrops()
	{
		Game(SkipTo.eggHatched);
		var b = Strawberry(-4, 1);
		var s = b.GetComponent<SpriteRenderer>();
		// a press on empty space grabs nothing, even dragged onto the berry
		Mouse(new Vector2(-4, -2));
		GameHost.MouseButton(true);
		Wait(Frame);
		Mouse(b.transform.position);
		Wait(Frame);
		Let();
		Assert.Empty(Played(b));
		// Pressed 0.1 left of and 0.1 below the berry's centre: with that offset kept, the cursor
		// at (-6, 2.5) puts the berry at (-5.9, 2.6), to 3 decimals.
		Mouse(new Vector2(-4.1f, 0.9f));
		GameHost.MouseButton(true);
		Wait(2 * Frame);
		Assert.Equal(30000, s.sortingOrder);
		Assert.Equal("strawberry picked", s.sprite.name);
		Assert.Equal(new[] { "strawberry picked" }, Played(b));
		Mouse(new Vector2(-6, 2.5f));
		Wait(2 * Frame);
		Assert.Equal(-5.9f, b.transform.position.x, 3);
		Assert.Equal(2.6f, b.transform.position.y, 3);
		GameHost.MouseButton(false);
		Wait(0.5f);
		Assert.True(b.transform.position.y < 2.4f);
		Assert.True(s.sortingOrder < 30000);
		Assert.True(Until(() => s.color.a < 0.5f, 3));
		Assert.True(Until(() => b == null, 2));
	}

	[Fact]
	public void J4_FedBerriesRaiseHpAndDroppingsSicken()
	{
		Game(SkipTo.eggHatched);
		var bear = Object.FindObjectOfType<RudeBear>();
		var berry = PlantBerry();
		Feed(berry);
		Assert.True(berry.transform.localScale.z < 0.01f);
		Assert.Equal(1, Hp("+hp"));
		Assert.Equal("form 1 happy 2", bear.s.sprite.name);
		Assert.Equal(new[] { "form 1 bite", "form 1 happy" }, Played("Voice F2"));
		Feed(Dropping());
		Assert.Equal(1, Hp("-hp"));
		Assert.Equal(1, Hp("+hp"));
		Assert.Equal("254", Read("state"));
		Assert.Equal("form 1 sick 1", bear.s.sprite.name);
		Assert.Equal("form 1 sick", Played("Voice F2").Last());
	}

	[Fact]
	public void J5_CreatureRollsThenWalksToItsFirstSpot()
	{
		Game(SkipTo.eggHatched);
		var bear = Object.FindObjectOfType<RudeBear>();
		var roll = GameObject.Find("Voice F1").GetComponent<AudioSource>();
		float turned = 0, last = 0, loud = 0;
		Assert.True(Until(() =>
		{
			float z = bear.s.transform.eulerAngles.z;
			// Adds the absolute per-frame angle change, wrapped so crossing 0 counts small: 350 to
			// 10 gives (10 - 350 + 540) % 360 - 180 = 20; over 360 means at least one full turn.
			turned += Math.Abs((z - last + 540) % 360 - 180);
			last = z;
			loud = Math.Max(loud, roll.volume);
			return Read("state") == "69";
		}, 12));
		Assert.True(turned > 360, "rolled " + turned);
		Assert.True(loud > 0.5f);
		Assert.True(Vector2.Distance(bear.transform.position, new Vector2(3.7f, -3.06f)) < 0.6f);
		// after eating, an idle check may drop a dropping, to be picked up like a berry
		Feed(PlantBerry());
		GameObject d = null;
		Assert.True(Until(() => (d = GameObject.Find("Dropping(Clone)")) != null, 30));
		Assert.StartsWith("form 1 shit", bear.s.sprite.name);
		Wait(1);
		Grab(d.transform);
		Assert.True(d.GetComponent<MouseControllable>().controlled);
		Let();

		// A second boot in the same test: form 2 must walk, with at least three walk frames, to
		// the same spot within 8 s.
		Game(SkipTo.form2);
		bear = Object.FindObjectOfType<RudeBear>();
		var frames = new HashSet<string>();
		Assert.True(Until(() =>
		{
			frames.Add(bear.s.sprite.name);
			return Read("state") == "69";
		}, 8));
		Assert.True(frames.Count(f => f.StartsWith("form 2 walk")) >= 3);
		Assert.Contains(Played("Voice F2"), c => c.StartsWith("form 2 step"));
		Assert.True(Vector2.Distance(bear.transform.position, new Vector2(3.7f, -3.06f)) < 0.6f);
	}

	[Fact]
	public void J6_HpAtTheCutoffEvolves()
	{
		Game(SkipTo.eggHatched);
		var bear = Object.FindObjectOfType<RudeBear>();
		Feed(Strawberry());
		var frames = new List<string>();
		Assert.True(Until(() =>
		{
			if (frames.LastOrDefault() != bear.s.sprite.name) frames.Add(bear.s.sprite.name);
			return Read("form") == "2";
		}, 2));
		Assert.Equal(new[] { "form 1 evolve 1", "form 1 evolve 2", "form 1 evolve 3", "form 1 evolve 4" }, frames.Where(f => f.Contains("evolve")));
		Assert.Contains("form 1 evolve", Played("Voice F2"));
		Assert.Equal(0, Hp("+hp"));
		// Only the second of the creature's four colliders stays enabled after evolving.
		Assert.Equal(new[] { false, true, false, false }, bear.colliders.Select(c => c.enabled));
		Assert.Equal(GameObject.Find("Mouth F2").transform.position, RudeBear.MouthPos());
		Assert.Equal(2, Manager.m.state);
		Wait(0.1f);
		Assert.Equal("form 2 happy", Played("Voice F2").Last());
	}

	[Fact]
	public void J7_BirdAttacksAndAClickStunsIt()
	{
		Game(SkipTo.form2);
		Bird bird = null;
		Assert.True(Until(() => (bird = Object.FindObjectOfType<Bird>()) != null, 4.5f));
		Assert.Equal(15, Math.Abs(bird.transform.position.x), 0.5);
		var bear = Object.FindObjectOfType<RudeBear>();
		Vector3 before = default;
		float away = 0;
		// Keeps the position and side sign every frame until the first -hp hit, so both hold the
		// last frame before it: bird at x -15, mouth at x 3 gives away = +1.
		Assert.True(Until(() =>
		{
			if (Hp("-hp") > 0) return true;
			before = bear.transform.position;
			away = Math.Sign(RudeBear.MouthPos().x - bird.transform.position.x);
			return false;
		}, 15));
		Assert.Equal(0.5f, Hp("-hp"));
		Assert.Equal("form 2 attacked 1", bear.s.sprite.name);
		Assert.Contains("bird hit", Played(bird));
		// knocked down, away from the side the bird came from (as seen from the mouth)
		Wait(1);
		Assert.True(bear.transform.position.y < before.y - 0.3f);
		// The creature must drop over 0.3 and move over 0.15 along away, so to the right when away
		// is +1.
		Assert.True((bear.transform.position.x - before.x) * away > 0.15f);
		int screeches = Played(bird).Count(c => c == "bird screech");
		Click(bird.transform.position);
		Assert.Equal("bird stunned 1", SpriteOf(bird.gameObject));
		Assert.Equal(screeches + 1, Played(bird).Count(c => c == "bird screech"));
	}

	[Fact]
	public void J8_DeathLeavesAGraveAndANewEgg()
	{
		Game(SkipTo.eggHatched);
		var bear = Object.FindObjectOfType<RudeBear>();
		Feed(Dropping());
		Feed(Dropping(-4, -2));
		Assert.True(Until(() => bear.dead, 3));
		Assert.Equal("form 1 dead 1", bear.s.sprite.name);
		Vector3 at = bear.transform.position, from = at;
		float tipped = 0;
		int rolling = 0;
		// Until the creature object is gone, keeps its last position and tilt and counts frames
		// tilted between 20 and 170 degrees; over 10 means it turned over across many frames.
		Assert.True(Until(() =>
		{
			if (bear == null) return true;
			at = bear.transform.position;
			tipped = bear.s.transform.eulerAngles.z;
			if (tipped > 20 && tipped < 170) rolling++;
			return false;
		}, 6));
		Assert.Equal(175, tipped, 0.5);
		Assert.True(rolling > 10);
		Assert.True(at.x < from.x);
		Assert.Equal(0, Manager.m.state);
		var grave = GameObject.Find("Gravestone(Clone)");
		Assert.Equal((Vector2)at, (Vector2)grave.transform.position);
		// The new egg appears 3.8 to 4.2 s after the creature is gone.
		Wait(3.8f);
		Assert.Null(GameObject.Find("Egg(Clone)"));
		Wait(0.4f);
		Assert.NotNull(GameObject.Find("Egg(Clone)"));
	}

	[Fact]
	public void J9_MonsterEndsInPromptsCrashAndEndScreen()
	{
		Game(SkipTo.end);
		Assert.Null(Object.FindObjectOfType<RudeBear>());
		var monster = Object.FindObjectOfType<MonsterRudeBear>();
		Assert.Equal(6, Manager.m.state);
		var prompts = Manager.m.prompts;
		var shown = new List<float>();
		Assert.True(Until(() =>
		{
			// Stamps when each prompt first shows, in array order, until the crash screen appears,
			// within 25 s.
			if (shown.Count < prompts.Length && prompts[shown.Count].activeSelf) shown.Add(Time.time);
			return Manager.m.bsod.activeSelf;
		}, 25));
		Assert.Contains("monster smash", Played(monster));
		Assert.Equal(4, shown.Count);
		// Each gap is 0.82 times the last: about 0.49 s, then 0.40 s, then 0.33 s, each within
		// 0.04 s.
		for (int i = 1; i < 4; i++)
			Assert.Equal(0.6f * Mathf.Pow(0.82f, i), shown[i] - shown[i - 1], 0.04);
		Assert.Equal(4, Played("TransparentWindow").Count(c => c == "ping"));
		Assert.Equal(4, Played("Deeco").Count(c => c == "error chord"));
		Assert.All(prompts, p => Assert.False(p.activeSelf));
		Assert.False(Cursor.visible);
		Assert.True(AudioListener.pause || AudioListener.volume == 0);
		// The end screen shows 3.9 to 4.1 s after the crash screen; cursor and sound come back
		// with it.
		Wait(3.9f);
		Assert.False(Manager.m.endScreen.activeSelf);
		Wait(0.2f);
		Assert.True(Manager.m.endScreen.activeSelf);
		Assert.False(Manager.m.bsod.activeSelf);
		Assert.Equal(new Vector3(0.31f, 0.96f, 0), monster.transform.position);
		Assert.True(Cursor.visible);
		Assert.True(!AudioListener.pause && AudioListener.volume > 0);
	}

	[Fact]
	public void J10_QuitButtonOpensTheMenuAndYesQuits()
	{
		Game(SkipTo.eggHatched);
		var holder = GameObject.Find("Quit Menu Holder").transform;
		Click(new Vector2(8.8f, 4.6f));
		Assert.Equal(new[] { "click" }, Played("button 0"));
		Assert.True(Until(() => holder.localScale.z == 1, 3));
		Assert.NotNull(GameObject.Find("Quit Menu"));
		float volume = AudioListener.volume;
		var sprite = GameObject.Find("button 0").GetComponent<SpriteRenderer>();
		// Yes does not quit at once: after 1 s the button is partly faded and the volume under
		// half, and quitting follows within 3 s more.
		Click(new Vector2(-1.2f, -0.6f));
		Wait(1);
		Assert.False(GameHost.HasQuit);
		Assert.InRange(sprite.color.a, 0.01f, 0.5f);
		Assert.True(AudioListener.volume < volume / 2);
		Assert.True(Until(() => GameHost.HasQuit, 3));
	}

	[Fact]
	public void J11_SkipToAFormAndToggleTheReadout()
	{
		Game(SkipTo.form3);
		Assert.Null(GameObject.Find("Egg(Clone)"));
		Assert.Equal("3", Read("form"));
		Assert.Equal(2, Manager.m.state);
		Assert.Contains("+hp:0/5", Manager.m.t.text);
		var text = Manager.m.t.GetComponent<MeshRenderer>();
		Assert.False(text.enabled);
		// Each call is one K press, down for a frame and up for a frame; it toggles the readout
		// only while LeftShift and LeftControl are held.
		Action k = () => { GameHost.Key("K", true); Wait(Frame); GameHost.Key("K", false); Wait(Frame); };
		k();
		Assert.False(text.enabled);
		GameHost.Key("LeftShift", true);
		GameHost.Key("LeftControl", true);
		k();
		Assert.True(text.enabled);
		k();
		Assert.False(text.enabled);
	}
}
