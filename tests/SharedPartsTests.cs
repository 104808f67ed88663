/*
 * Boots example scenes and checks the shared helpers through what the scenes do: audio
 * transmitters, height-based sprite sorting, frame and material animation, scenery motion, typed
 * text, fades, freezes and screenshake, extension methods and gizmo-time reparenting. Each test
 * boots a scene through Play.Boot, advances simulated time with Wait, and finds objects by name
 * through G, S and Body. Watch samples a value after every 1/60 s step so that Spread, Distinct
 * and counts can judge how a value moves over time. Play.Dispose restores the engine statics after
 * each test, since the tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PolyNav;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SharedPartsTests : Play
{
	static GameObject G(string name) => GameObject.Find(name);
	static SpriteRenderer S(string name) => G(name).GetComponent<SpriteRenderer>();
	/// <summary>
	/// Follows the walker's PolyNavAgent to the transform of its s member, where these tests read
	/// the walker's sprite renderer and facing scale.
	/// </summary>
	static Transform Body(string walker) => G(walker).GetComponent<PolyNavAgent>().s.transform;

	/// <summary>What each frame shows, for the given seconds.</summary>
	static List<T> Watch<T>(float seconds, Func<T> look)
	{
		var seen = new List<T>();
		// The sample count is seconds times 60, truncated: Watch(1, ...) returns 60 values and
		// Watch(3, ...) returns 180.
		for (int i = (int)(seconds * 60); i > 0; i--)
		{
			Wait(1 / 60f);
			seen.Add(look());
		}
		return seen;
	}

	[Fact]
	public void J18_TransmittersPanPitchAndFadeTheirLoopAndStaticPlayersPlay()
	{
		Boot(1, Manager.SkipTo.eggHatched);
		var roll = G("Voice F1").GetComponent<AudioSource>();
		// The loop plays loud while the creature rolls and falls silent once it rests.
		Wait(4); // the creature rolls to its first spot
		Assert.True(roll.volume > 0.9f);
		Wait(2); // and rests
		Assert.True(roll.volume < 0.02f);
		// Pan is the source's x divided by 6 and clamped to [-1, 1], so x 3 pans 0.5; the range
		// check puts the first resting spot between x 1.8 and 5.4.
		Assert.Equal(Mathf.Clamp(roll.transform.position.x / 6, -1, 1), roll.panStereo, 3);
		Assert.InRange(roll.panStereo, 0.3f, 0.9f);

		var quit = G("button 0").GetComponent<AudioTransmitter>();
		var source = quit.GetComponent<AudioSource>();
		quit.PlayOneShot(0);
		Assert.Equal("click", source.played.Last().name);
		// 8.8 / 6 is about 1.47, which the clamp cuts to 1.
		Assert.Equal(1, source.panStereo); // x 8.8
		// PlayOneShot varies the pitch within ±0.1 and must not leave it at exactly 1, while
		// PlayOneShotTruePitch plays at 1; both plays are recorded, so the count reaches 2.
		Assert.InRange(source.pitch, 0.9f, 1.1f);
		Assert.NotEqual(1, source.pitch);
		quit.PlayOneShotTruePitch(quit.clips[0]);
		Assert.Equal(1, source.pitch);
		Assert.Equal(2, source.played.Count);

		Deeco.PlayOneShot(1);
		Assert.Equal("ding", G("Deeco").GetComponent<AudioSource>().played.Last().name);
		SoundManager.PlaySound(2);
		Assert.Equal("whoosh", G("SoundManager").GetComponent<AudioSource>().played.Last().name);
	}

	[Fact]
	public void ClipIndexPastTheEndPlaysNothing()
	{
		Boot(1);
		var quit = G("button 0").GetComponent<AudioTransmitter>();
		var played = quit.GetComponent<AudioSource>().played;
		// Index 1 is already past the end, so the button holds a single clip and only index 0
		// plays.
		quit.PlayOneShot(1);
		quit.PlayOneShot(5);
		Assert.Empty(played);
		quit.PlayOneShot(0);
		Assert.Single(played);
	}

	[Fact]
	public void J19_SpritesSortByHeightAndChildrenByTheirParent()
	{
		Boot(2, Manager.SkipTo.eggHatched);
		Wait(3); // the patroller and the creature walk
		var patroller = Body("Patroller").GetComponent<SpriteRenderer>();
		Assert.Equal(Mathf.RoundToInt(patroller.transform.position.y * 40) * -100, patroller.sortingOrder);
		Assert.NotEqual(-32000, patroller.sortingOrder); // no longer at y 8
		var bear = G("RudeBear(Clone)").GetComponentInChildren<SpriteRenderer>();
		// The bear's sprite sits on a child object and gets its parent's formula plus 50.
		Assert.Equal(Mathf.RoundToInt(bear.transform.position.y * 40) * -100 + 50, bear.sortingOrder);
		// The face sorts exactly one above the agent's body, so it always draws over it.
		Assert.Equal(Body("Agent").GetComponent<SpriteRenderer>().sortingOrder + 1, S("Face").sortingOrder);
	}

	[Fact]
	public void J20_FramesCycleAndSwitchWithSpeedAndWigglesRunTogether()
	{
		Boot(2);
		var torch = Watch(1, () => S("Torch").sprite.name);
		// Keeps the first name and every name that differs from the one before it, turning 60
		// samples into the list of changes.
		var shown = torch.Where((n, i) => i == 0 || n != torch[i - 1]).ToList(); // each change
		Assert.InRange(shown.Count, 9, 11); // one every 5 fixed steps
		// The names cycle through four frames, so the fifth change shows torch 1 again.
		Assert.Equal(Enumerable.Range(0, shown.Count).Select(i => "torch " + (i % 4 + 1)), shown);
		Assert.StartsWith("agent idle", Body("Agent").GetComponent<SpriteRenderer>().sprite.name);
		// Holding the mouse sets the agent walking, which switches its frame set from idle to
		// walk.
		GameHost.Mouse(7, -7);
		GameHost.MouseButton(true);
		Wait(0.3f);
		Assert.StartsWith("agent walk", Body("Agent").GetComponent<SpriteRenderer>().sprite.name);

		var grass = Watch(1, () => S("Grass 1").sprite.name).Distinct().ToList();
		Assert.Equal(3, grass.Count);
		var water = G("Water").GetComponent<MeshRenderer>();
		// Reading material makes an instance whose offset is set here; the animation must carry
		// that offset onto each material it swaps in.
		var copy = water.material;
		copy.mainTextureOffset = new Vector2(0.3f, 0);
		var mats = Watch(1, () => water.sharedMaterial.name).Distinct().ToList();
		Assert.Equal(3, mats.Count);
		Assert.Equal(new Vector2(0.3f, 0), water.material.mainTextureOffset);
		// Unity's == compares true for a destroyed object, so the test requires the replaced copy
		// to have been destroyed.
		Assert.True(copy == null, "the replaced copy of the material is left alive");
	}

	[Fact]
	public void J21_SceneryMovesWithinItsBounds()
	{
		Boot(2);
		var villager = S("Villager");
		var island = G("Island").transform;
		var sun = G("Sun").transform;
		// Takes all six readings from the same frame for three seconds, then checks each reading's
		// range and swing separately.
		var frames = Watch(3, () => (skew: villager.sharedMaterial.GetFloat("_HorizontalSkew"), bobY: villager.transform.localScale.y,
			islandY: island.position.y, tilt: Angle(island), sunTilt: Angle(sun), sunScale: sun.localScale.x));
		Spread(frames.Select(f => f.skew), -0.1f, 0.1f, 0.1f);
		Spread(frames.Select(f => f.bobY), 0.95f, 1.05f, 0.05f);
		Spread(frames.Select(f => f.islandY), 8.8f, 9.2f, 0.2f);
		Spread(frames.Select(f => f.tilt), -1, 1, 0.5f);
		Spread(frames.Select(f => f.sunTilt), -8, 8, 8);
		Spread(frames.Select(f => f.sunScale), 0.9f, 1.1f, 0.1f);
		Assert.False(S("Spawn Marker").enabled);
		// Moving the camera to x 10 must shift the background texture to an offset of -0.275
		// within one step.
		Cam.t.position = new Vector3(10, 0, -10);
		Wait(1 / 60f);
		Assert.Equal(-0.275f, G("Background").GetComponent<MeshRenderer>().material.mainTextureOffset.x, 3);

		// A second Boot in the same test loads scene 1 in place of scene 2.
		Boot(1);
		Wait(0.1f);
		var fly = G("Fly").transform;
		var sparkle = G("Sparkle").transform;
		var flower = G("Flower").transform;
		var more = Watch(3, () => (fly: (Vector2)fly.position, flap: S("Fly").sprite.name, face: fly.localScale.x,
			orbit: (Vector2)sparkle.position - new Vector2(6, 3), wobble: Angle(flower)));
		Spread(more.Select(f => f.fly.x), -8, -2, 2.5f);
		Spread(more.Select(f => f.fly.y), 1.85f, 3.15f, 0.5f);
		Assert.Equal(2, more.Select(f => f.flap).Distinct().Count());
		Assert.Equal(2, more.Select(f => f.face).Distinct().Count());
		// The sparkle stays on an ellipse around (6, 3) with an x radius of 1.6 and a y radius of
		// 1; an offset of (1.6, 0) gives 1.
		Assert.All(more, f => Assert.Equal(1, Mathf.Pow(f.orbit.x / 1.6f, 2) + f.orbit.y * f.orbit.y, 2));
		Spread(more.Select(f => f.wobble), -5, 5, 2);
	}

	/// <summary>
	/// Maps eulerAngles.z from [0, 360) into [-180, 180): 350 becomes (530 % 360) - 180 = -10.
	/// </summary>
	static float Angle(Transform t) => (t.eulerAngles.z + 180) % 360 - 180;

	/// <summary>All values within [min, max], and they swing at least `swing` either way.</summary>
	static void Spread(IEnumerable<float> values, float min, float max, float swing)
	{
		// The bounds allow 0.001 of float error; for example, tilts from -0.3 to 0.3 pass with a
		// swing of 0.5, since they span 0.6.
		var v = values.ToList();
		Assert.InRange(v.Min(), min - 0.001f, max);
		Assert.InRange(v.Max(), min, max + 0.001f);
		Assert.True(v.Max() - v.Min() >= swing, "swing " + (v.Max() - v.Min()));
	}

	[Fact]
	public void J22_TextTypesLetterByLetterInAWave()
	{
		Boot(0);
		var type = UnityEngine.Object.FindObjectOfType<TextType>();
		Wait(0.1f);
		type.Go();
		Wait(0.15f);
		// Letters appear one at a time, so 0.15 s after Go only the first few exist.
		Assert.InRange(type.all.Count, 1, 4);
		Wait(1);
		// The space counts as a letter, so the eight objects spell the two words.
		Assert.Equal("hatch me", string.Concat(type.all.Select(l => l.GetComponent<TextMesh>().text)));
		for (int i = 0; i < 8; i++)
		{
			// Letters are spaced 0.9 apart from x -3.6: the first at -3.6 and the eighth at 2.7.
			Assert.Equal(0.9f * (i - 4), type.all[i].transform.position.x, 3);
			Assert.InRange(type.all[i].transform.position.y, -2.3f, -1.7f);
		}
		// More than four different heights means the letters move in a wave and not as one line.
		Assert.True(type.all.Select(l => l.transform.position.y).Distinct().Count() > 4);
	}

	[Fact]
	public void J23_FadeInOnStartAndFadeOutLoadsTheScene()
	{
		Boot(2);
		var fade = S("Fade");
		Wait(1);
		// The fade starts opaque on load and is part-way through after one second; by four seconds
		// it is fully clear.
		Assert.InRange(fade.color.a, 0.05f, 0.95f);
		Wait(3);
		Assert.Equal(0, fade.color.a);
		Fade.FadeOut(0);
		Wait(1);
		Assert.InRange(fade.color.a, 0.3f, 0.99f);
		// FadeOut(0) darkens first, and the scene stays 2 until the fade completes.
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		Wait(3);
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void J24_SleepFreezesForItsFramesAndScreenshakeTiltsAndPushes()
	{
		Boot(2);
		Wait(0.5f);
		Vlambeer.Sleep(10);
		// Sleep(10) stops time at once and keeps it stopped for ten frames: it is still 0 after 5
		// frames and back to 1 after 11.
		Assert.Equal(0, Time.timeScale);
		Wait(5 / 60f);
		Assert.Equal(0, Time.timeScale);
		Wait(6 / 60f);
		Assert.Equal(1, Time.timeScale);

		Vlambeer.Screenshake(new Vector3(5, 0, 0), 1, false);
		// Each call sets the tilt and does not add to it: strength 1 gives 3 degrees, strength 2
		// gives the 6-degree cap, and the point at x -5 also reads 3.
		Assert.Equal(3, Angle(Cam.t), 3);
		Vlambeer.Screenshake(new Vector3(5, 0, 0), 2, false);
		Assert.Equal(6, Angle(Cam.t), 3); // at most 6
		Vlambeer.Screenshake(new Vector3(-5, 0, 0), 1, false);
		Assert.Equal(3, Angle(Cam.t), 3);
		Vlambeer.Screenshake(new Vector3(40, 0, 0), 1, false); // too far to tilt
		Assert.Equal(3, Angle(Cam.t), 3);
		// The tilting calls leave the camera at (0, 0, -10).
		Assert.Equal(new Vector3(0, 0, -10), Cam.t.position);
		Vlambeer.Screenshake(Cam.t.position + new Vector3(1, 0, 0), 2, false);
		// A point one unit right of the camera, at strength 2, pushes the camera to x -2, away
		// from the point.
		Assert.Equal(new Vector3(-2, 0, -10), Cam.t.position);
	}

	[Fact]
	public void SleepWhileFrozenIsIgnored()
	{
		Boot(2);
		Time.timeScale = 0.5f;
		// This call freezes time for 30 frames and must then restore 0.5; the second call lands
		// while time is frozen, so if it counted, time would still be stopped at frame 35.
		Vlambeer.Sleep(30);
		Wait(10 / 60f);
		Vlambeer.Sleep(100);
		Wait(25 / 60f); // 35 frames after the first call
		Assert.Equal(0.5f, Time.timeScale);
	}

	[Fact]
	public void J25_HelpersOnSceneObjects()
	{
		Boot(2);
		Wait(0.1f);
		var m = S("Villager").material;
		// The S-prefixed helpers return the same material, so they chain; each L variant lerps
		// alpha by its last argument.
		Assert.Same(m, m.SetAlpha(0.25f));
		Assert.Equal(0.25f, m.color.a);
		Assert.Equal(1, m.SOpaque().color.a);
		// The lerps run from the alpha left by the call before: 1 to 0.5, then halfway to 1 gives
		// 0.75, then a third of the way to 0 gives 0.5.
		Assert.Equal(0.5f, m.SLTransparent(0.5f).color.a);
		Assert.Equal(0.75f, m.SLOpaque(0.5f).color.a);
		Assert.Equal(0.5f, m.SLAlpha(0, 1 / 3f).color.a, 4);
		Assert.Equal(0, m.STransparent().color.a);
		// Alpha 0.2 lerped halfway to 0.6 gives 0.4; LTransparent(0.75) from 1 gives 0.25, and
		// LOpaque(0) leaves it unchanged.
		Assert.Equal(new Color(1, 0, 0, 0.4f), Color.red.Alpha(0.2f).LAlpha(0.6f, 0.5f));
		Assert.Equal(new Color(1, 0, 0, 1), Color.red.Transparent().Opaque());
		Assert.Equal(new Color(1, 0, 0, 0.25f), Color.red.LTransparent(0.75f).LOpaque(0));

		// Drops z and normalizes x and y: (3, 4) has length 5, which gives (0.6, 0.8).
		Assert.Equal(new Vector3(0.6f, 0.8f, 0), new Vector3(3, 4, 9).n2D());
		var r = G("Enemy").GetComponent<Rigidbody2D>();
		r.velocity = Vector2.zero;
		// From rest, both velocity helpers aimed one unit right with these factors set (25, 0).
		Assert.Equal(new Vector2(25, 0), r.VelLerp(r.transform.position + new Vector3(1, 0, 0), 0.5f).velocity);
		Assert.Equal(new Vector2(25, 0), r.VLDamped(r.transform.position + new Vector3(1, 0, 0), 0.5f, 0.5f).velocity);
		// Lerps a quarter of the way from zero to (2, 4), which gives (0.5, 1).
		Assert.Equal(new Vector3(0.5f, 1, 0), Vector3.zero.SetLerp(new Vector3(2, 4, 0), 0.25f));
		// The results fit amplitude times the sine or cosine of 2π times the argument: the sine at
		// 0.25 is 1, the cosine at 0.5 is -1, and SinScale adds 0.1 times 1 to a scale of one.
		Assert.Equal(2, 2f.WSin(0.25f), 4);
		Assert.Equal(-2, 2f.WCos(0.5f), 4);
		Assert.Equal(Vector3.one * 1.1f, Vector3.zero.SinScale(0.1f, 0.25f));

		var list = new List<Transform>();
		var t = G("Agent").transform;
		list.AddIfNotExists(t);
		list.AddIfNotExists(t);
		list.AddIfNotExistsOrNull(null);
		list.AddIfNotNull(null);
		list.AddIfNotNull(t);
		// AddIfNotExists adds t once, the null calls add nothing, and AddIfNotNull adds t again
		// because it does not check for duplicates.
		Assert.Equal(new[] { t, t }, list);
		Assert.Equal("Villager 2", "Villager 1".RegReplace("[0-9]+", "2"));
		Assert.Same(t.GetComponent<PolyNavAgent>(), t.GC<PolyNavAgent>());
		int ran = 0;
		((Action)null).DoIfNotNull();
		((Action)(() => ran++)).DoIfNotNull();
		// The null delegate is skipped and the other runs exactly once.
		Assert.Equal(1, ran);
	}

	[Fact]
	public void ModOfANegativeNumberWrapsIntoRange()
	{
		// Results land in [0, n), where the % operator would give -1 for -1 and 5.
		Assert.Equal(4, (-1).Mod(5));
		Assert.Equal(2, (-7).Mod(3));
		Assert.Equal(0, (-10).Mod(5));
		Assert.Equal(1.5f, (-0.5f).Mod(2f), 4);
		Assert.Equal(3, 8.Mod(5));
	}

	[Fact]
	public void J26_SwapParentOnGizmoPassAndSelectedGizmosDraw()
	{
		Boot(2);
		Wait(0.1f);
		var sign = G("Signpost");
		var output = Console.Out;
		var drawn = new StringWriter();
		// Gizmo drawing writes to Console, so the output is captured, and the finally block puts
		// the old writer back even when an assertion fails.
		Console.SetOut(drawn);
		try
		{
			// The patroller's pass draws the spheres at its three patrol points, and the signpost
			// is still unparented because go is false.
			GameHost.Gizmos("Patroller");
			Assert.Null(sign.transform.parent);
			sign.GetComponent<SwapParent>().go = true;
			// With go set, the next gizmo pass, here the agent's, moves the signpost.
			GameHost.Gizmos("Agent");
		}
		finally { Console.SetOut(output); }
		Assert.Equal(new[] {
			"gizmo sphere (-8.00, -8.00) r 0.1", "gizmo sphere (8.00, -8.00) r 0.1", "gizmo sphere (8.00, 8.00) r 0.1",
			"gizmo line (-100.00, 10.00) (100.00, 10.00)", "gizmo line (-100.00, -10.00) (100.00, -10.00)" },
			drawn.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()));
		Assert.Same(G("Scenery").transform, sign.transform.parent);
		Assert.Equal(new Vector3(6, -9, 0), sign.transform.position);
		// After the move, the signpost sits under Scenery at (6, -9) and SwapParent has removed
		// itself.
		Assert.Null(sign.GetComponent<SwapParent>());
	}
}
