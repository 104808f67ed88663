/*
 * Checks game rules through the GamePlay helpers: how close fruit must come before a bite, which
 * readout states refuse food, the form-4 strawberry window, bird spawning and chasing, the second
 * egg's faster hatch and the quit menu's buttons. Each test boots the game scene, drives the mouse
 * frame by frame and asserts on readout values, clip names, sprites and objects found by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using SkipTo = Manager.SkipTo;

public class GameRulesTests : GamePlay
{
	/// <summary>
	/// World points of the quit button and of the menu's No and Yes buttons, fed to Click as mouse
	/// positions.
	/// </summary>
	static readonly Vector2 Quit = new Vector2(8.8f, 4.6f), No = new Vector2(1.2f, -0.6f), Yes = new Vector2(-1.2f, -0.6f);

	/// <summary>
	/// Waits up to 3 s for the holder's z scale to reach 1, then returns it so callers can watch it
	/// close to 0.
	/// </summary>
	static Transform OpenMenu()
	{
		var holder = GameObject.Find("Quit Menu Holder").transform;
		Click(Quit);
		Assert.True(Until(() => holder.localScale.z == 1, 3));
		return holder;
	}

	[Fact]
	public void BiteReachIsOneForFruitWorthMoreThanEightElseHalf()
	{
		Game(SkipTo.eggHatched);
		var s = Strawberry();
		Assert.True(Until(() => Read("state") == "69", 10));
		var berry = PlantBerry();
		// The plant berry fails 0.75 right of the mouth and is taken at 0.3; the strawberry fails
		// at 1.25 and is taken at 0.75.
		Assert.False(Offer(berry, 0.75f, 0.3f));
		Assert.Equal("69", Read("state")); // free to eat all along
		Assert.True(Offer(berry, 0.3f, 0.3f));
		Let();
		Assert.True(Until(() => Read("state") == "69", 10));
		Assert.False(Offer(s, 1.25f, 0.3f));
		Assert.Equal("69", Read("state"));
		Assert.True(Offer(s, 0.75f, 0.3f));
	}

	[Fact]
	public void FoodIsRefusedWhileSickEatingOrEvolving()
	{
		Game(SkipTo.eggHatched);
		Berry s1 = Strawberry(-4, 1), s2 = Strawberry(-5, -1);
		Feed(Dropping());
		Assert.False(Offer(s1, 0, 0.5f));
		// Three refusals in turn: at readout state "254" after a dropping, "6" right after a bite,
		// and "9" reached below.
		Assert.Equal("254", Read("state"));
		Assert.True(Offer(s1, 0, 3)); // taken once well
		Let();
		Assert.False(Offer(s2, 0, 0.5f));
		Assert.Equal("6", Read("state"));
		// Puts the held strawberry's bitten point 3 units left of where it is now; state "9" must
		// then follow within 3 s.
		Hold(s2, s2.transform.position - new Vector3(3, 0));
		Assert.True(Until(() => Read("state") == "9", 3));
		Assert.False(Offer(s2, 0, 0.3f));
		Assert.Equal("9", Read("state"));
	}

	[Fact]
	public void Form4CutoffStartsStrawberryTimeThenAStrawberryMakesTheMonster()
	{
		Game(SkipTo.form4);
		Berry s1 = Strawberry(-4, 1), s2 = Strawberry(-5, -1);
		Feed(s1);
		Assert.Equal(3, Manager.m.state);
		Assert.Equal("4", Read("form"));
		Assert.Equal(10, Hp("+hp"));
		float gate = Time.time;
		var plants = Object.FindObjectsOfType<Plant>().ToList();
		// after the gate, fruit worth 5 or less does not evolve it
		Feed(PlantBerry());
		Assert.Equal("4", Read("form"));
		Assert.Equal(11, Hp("+hp"));
		// strawberries instead of plants, the first 7 s after the gate
		Berry popped = null;
		// Polls up to 8 s for a popSpawn strawberry other than s2; no new plant may have appeared
		// meanwhile.
		Assert.True(Until(() => (popped = Object.FindObjectsOfType<Berry>().FirstOrDefault(b => b.popSpawn && b != s2)) != null, 8));
		Assert.InRange(Time.time - gate, 6.9f, 7.1f);
		Assert.Empty(Object.FindObjectsOfType<Plant>().Except(plants));
		// Audio sources of the birds present before the monster forms; each must play "bird flee".
		var birds = Object.FindObjectsOfType<Bird>().Select(b => b.GetComponent<AudioSource>()).ToList();
		Assert.NotEmpty(birds);
		Feed(s2);
		Assert.True(Until(() => Object.FindObjectOfType<MonsterRudeBear>() != null, 2));
		Assert.Null(Object.FindObjectOfType<RudeBear>());
		Assert.Equal(6, Manager.m.state);
		Assert.All(birds, b => Assert.Contains("bird flee", b.played.Select(c => c.name)));
		Assert.True(Until(() => Object.FindObjectOfType<Bird>() == null, 8));
	}

	[Fact]
	public void OneBirdAtATimeTwoInState4AndADroppingChasesOneOff()
	{
		Game(SkipTo.form2);
		Bird bird = null;
		Assert.True(Until(() => (bird = Object.FindObjectOfType<Bird>()) != null, 5));
		var sound = bird.GetComponent<AudioSource>();
		var d = Dropping(-6, -3);
		Grab(d);
		// Each frame moves the dropping onto the bird's current position until the dropping is
		// destroyed, which Object's == null sees.
		Assert.True(Until(() =>
		{
			if (d == null) return true;
			Hold(d, bird.transform.position);
			return false;
		}, 3));
		Let();
		Assert.Equal("bird shat on 1", SpriteOf(bird.gameObject));
		Assert.True(Until(() => sound.played.Any(c => c.name == "bird flee"), 1));
		Assert.True(Until(() => bird == null, 8));
		float gone = Time.time;
		Assert.Empty(Manager.m.birds);
		Assert.True(Until(() => Object.FindObjectOfType<Bird>() != null, 17));
		// The next bird arrives 10 to 16.1 s after the last one left.
		Assert.InRange(Time.time - gone, 10, 16.1f);
		Wait(5);
		Assert.Single(Object.FindObjectsOfType<Bird>());
		// nothing in the game sets state 4: set here as another script would
		Manager.m.state = 4;
		Wait(2 * Frame);
		Assert.Equal(2, Object.FindObjectsOfType<Bird>().Length);
	}

	[Fact]
	public void TheSecondEggHatchesTwiceAsFast()
	{
		Boot(1);
		var first = CrackTimes();
		Assert.True(Until(() => Manager.m.state == 1, 6));
		Feed(Dropping());
		Feed(Dropping(-4, -2));
		Assert.True(Until(() => GameObject.Find("Egg(Clone)") != null, 12));
		var second = CrackTimes();
		// Each gap between cracks must halve: cracks 1.2 s apart on the first egg mean 0.6 s on
		// the second, within 0.04 s.
		for (int i = 1; i < 4; i++)
			Assert.Equal((first[i] - first[i - 1]) / 2, second[i] - second[i - 1], 0.04);
	}

	/// <summary>When the egg shows each crack sprite.</summary>
	static List<float> CrackTimes()
	{
		var egg = GameObject.Find("Egg(Clone)").GetComponent<SpriteRenderer>();
		var times = new List<float>();
		Assert.True(Until(() =>
		{
			// Only the next crack in order can match, and each time is taken per frame, so it lags
			// by at most 1/60 s.
			if (egg.sprite.name == "egg crack " + (times.Count + 1)) times.Add(Time.time);
			return times.Count == 4;
		}, 8));
		return times;
	}

	[Fact]
	public void MenuButtonsCloseLinkAndIgnorePressesWhilePressed()
	{
		Game(SkipTo.eggHatched);
		// Two quick clicks give one button sound: the second lands while the button is still
		// pressed.
		Click(Quit);
		Click(Quit);
		Assert.Single(Played("button 0"));
		Wait(0.5f);
		var holder = OpenMenu();
		Assert.Equal(2, Played("button 0").Count);
		Click(No);
		Assert.True(Until(() => GameObject.Find("Quit Menu") == null, 3));
		Assert.Equal(0, holder.localScale.z);
		OpenMenu();
		Click(new Vector2(2.2f, 1.2f));
		Assert.Null(GameObject.Find("Quit Menu"));
		// a press on a button over a berry clicks the button only
		var s = Strawberry(-8.8f, 4.3f);
		var was = Console.Out;
		var links = new StringWriter();
		// Catches standard output, where Application.OpenURL writes, for three clicks along the
		// top-left buttons; finally restores it even if a click throws.
		Console.SetOut(links);
		try
		{
			foreach (var x in new[] { -8.8f, -7.9f, -7f })
				Click(new Vector2(x, 4.6f));
		}
		finally { Console.SetOut(was); }
		Assert.Equal("open https://credits-one.example/ open https://credits-two.example/ open https://credits-three.example/",
			string.Join(" ", links.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries)).Replace("\r", ""));
		Assert.Empty(Played(s));
	}

	[Fact]
	public void OnceQuittingBeganButtonsAndSpawnsStop()
	{
		Game(SkipTo.form2);
		OpenMenu();
		Click(Yes);
		Wait(0.4f);
		// Once Yes was pressed, a No press plays nothing and leaves the menu up.
		Click(No);
		Assert.Empty(Played("button 1"));
		Assert.NotNull(GameObject.Find("Quit Menu"));
		Assert.Null(Manager.Instantiate(Manager.m.strawberry, Vector3.zero, Quaternion.identity));
		var plants = Object.FindObjectsOfType<Plant>().ToList();
		Assert.True(Until(() => GameHost.HasQuit, 3));
		Assert.Empty(Object.FindObjectsOfType<Bird>());
		Assert.Equal(plants, Object.FindObjectsOfType<Plant>());
	}
}
