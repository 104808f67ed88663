/*
 * Builds every scene in code. BuildList holds one builder per scene index, and Program hands it to
 * GameHost.Boot with the index from the command line. Each builder creates GameObjects, adds
 * components and fills their public fields the way a scene's inspector would. The small helpers
 * create objects, sprite renderers, sounds and full-screen overlays. The prefab methods build
 * GameHost assets that MakeManager hands to Manager, and in CreaturePrefab to RudeBear. The only
 * shared state is the static SkipTo: Program sets it before Boot, and only the Game builder reads
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using PolyNav;
using UnityEngine;

/// <summary>
/// The build list: each builder makes in code what its scene would hold. Art and sound are
/// placeholders named for what they show.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The position in this array is the scene index given on the command line: 0 Title, 1 Game, 2
	/// Level.
	/// </summary>
	public static System.Action[] BuildList = { Title, Game, Level };

	/// <summary>The Game scene's Manager gets it as skipTo, as its inspector would.</summary>
	public static Manager.SkipTo SkipTo;

	// ---- helpers ----

	/// <summary>A scene object (or an asset's child when parent is an asset) at a local position.</summary>
	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		// The parent is set before localPosition, so x and y are relative to the parent; a root
		// object's local position is its world position.
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>"walk", 3 gives the sprites "walk 1", "walk 2", "walk 3".</summary>
	static Sprite[] Sprites(string name, int n)
	{
		// Numbering starts at 1, so n of 0 gives an empty array and never a "name 0" sprite.
		return Enumerable.Range(1, n).Select(i => new Sprite(name + " " + i)).ToArray();
	}

	static AudioClip[] Clips(params string[] names)
	{
		return names.Select(x => new AudioClip(x)).ToArray();
	}

	/// <summary>
	/// Every call makes a new Sprite, so two renderers given the same name do not share one object.
	/// A higher sortingOrder draws on top.
	/// </summary>
	static SpriteRenderer Spr(GameObject go, string sprite, int order = 0)
	{
		var s = go.AddComponent<SpriteRenderer>();
		s.sprite = new Sprite(sprite);
		s.sortingOrder = order;
		return s;
	}

	/// <summary>An AudioTransmitter with its clips (it brings its AudioSource).</summary>
	static AudioTransmitter Voice(GameObject go, params string[] clips)
	{
		var a = go.AddComponent<AudioTransmitter>();
		a.clips = Clips(clips);
		return a;
	}

	/// <summary>An AudioSource with its looping clip (loop and play on awake, in Unity).</summary>
	static AudioSource Loop(GameObject go, string clip, float volume = 1)
	{
		var a = go.AddComponent<AudioSource>();
		a.clip = new AudioClip(clip);
		a.volume = volume;
		return a;
	}

	/// <summary>
	/// The camera sits at z -10, in front of the sprites at z 0. orthographicSize is half the view
	/// height, so 5.4 shows 10.8 units and Level's 11 shows 22.
	/// </summary>
	static Camera MainCamera(float size)
	{
		var go = Obj("Main Camera");
		go.transform.position = new Vector3(0, 0, -10);
		var c = go.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = size;
		go.AddComponent<Cam>();
		return c;
	}

	/// <summary>A sprite covering the screen.</summary>
	static SpriteRenderer FullScreen(string name, string sprite, int order)
	{
		var go = Obj(name);
		// The object is scaled 40 by 25. The orders used with it (31000 and 32000) sit near the
		// top of Unity's 16-bit sorting range, above every other sprite built here.
		go.transform.localScale = new Vector3(40, 25, 1);
		return Spr(go, sprite, order);
	}

	static GameObject Inactive(GameObject go)
	{
		// Returns the same object so that creation calls can be wrapped inline.
		go.SetActive(false);
		return go;
	}

	// ---- 0 Title ----

	static void Title()
	{
		MainCamera(5.4f);

		var title = Obj("Title");
		Loop(title, "title music").Play();
		var stuff = title.AddComponent<TitleStuff>();
		// Order 32000 puts the fade over the logo (10) and the egg (5).
		stuff.fade = FullScreen("Fade", "black square", 32000);

		Obj("InputManager").AddComponent<InputManager>();

		// The letter is made as an asset rather than with Obj and is given to TextType only as its
		// textPrefab.
		var letter = GameHost.Asset("Letter");
		letter.AddComponent<MeshRenderer>();
		letter.AddComponent<TextMesh>().text = "a";
		var type = Obj("TextType", null, 0, -2).AddComponent<TextType>();
		type.textPrefab = letter;
		// The escaped literal holds one backslash, so the text is hatch\ me.
		type.theString = "hatch\\ me";

		var logo = Obj("Logo", null, 0, 2.5f);
		Spr(logo, "rude bear logo", 10);
		logo.AddComponent<Wobble>().slow = true;
		var egg = Obj("Title Egg", null, 0, 0.5f);
		Spr(egg, "title egg", 5).sharedMaterial = new Material("skew sprite"); // Bob skews through it
		egg.AddComponent<Bob>();
	}

	// ---- 1 Game ----

	static void Game()
	{
		MainCamera(5.4f);
		Obj("MouseController").AddComponent<MouseController>();

		var window = Obj("TransparentWindow");
		window.AddComponent<AudioSource>();
		window.AddComponent<TransparentWindow>().ping = new AudioClip("ping");

		var deeco = Obj("Deeco");
		deeco.AddComponent<AudioSource>();
		deeco.AddComponent<Deeco>().clips = Clips("error chord", "ding");

		var sound = Obj("SoundManager");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<SoundManager>().clips = Clips("pop", "squeak", "whoosh");

		// Uses the value Program parsed; when no SKIPTO argument is given, it holds the enum's
		// zero value.
		MakeManager(SkipTo);
		Buttons();

		// scenery
		var fly = Obj("Fly", null, -5, 2.5f);
		Spr(fly, "fly 1");
		fly.AddComponent<AutoSort>();
		fly.AddComponent<Fly>().sprites = Sprites("fly", 2);
		var sparkle = Obj("Sparkle", null, 6, 3);
		Spr(sparkle, "sparkle", 20);
		sparkle.AddComponent<Spinning>();
		var cloud = Obj("Cloud", null, -1, 4.3f);
		Spr(cloud, "cloud", -500);
		cloud.AddComponent<IslandHover>();
		var flower = Obj("Flower", null, -7.5f, -4.5f);
		Spr(flower, "flower");
		flower.AddComponent<AutoSort>();
		flower.AddComponent<Wobble>();
		// The face is the flower's child, 0.6 above it, so it moves with the flower's transform.
		var face = Obj("Flower Face", flower, 0, 0.6f);
		Spr(face, "flower face");
		face.AddComponent<SortByParent>().mod = 1;
	}

	/// <summary>
	/// The Manager with its debug text, crash screens, prompts, end screen and prefabs.
	/// </summary>
	static Manager MakeManager(Manager.SkipTo skip)
	{
		var m = Obj("Manager").AddComponent<Manager>();
		m.skipTo = skip;

		var t = Obj("Debug Text", null, -9, 5);
		t.AddComponent<MeshRenderer>();
		m.t = t.AddComponent<TextMesh>();

		// Both operating systems get a crash screen and a prompt set, all built inactive. The end
		// screen is also inactive, at 31000, under the crash screens' 32000.
		m.bsodWin10 = Inactive(FullScreen("BSOD Win10", "bsod win10", 32000).gameObject);
		m.bsodWin7 = Inactive(FullScreen("BSOD Win7", "bsod win7", 32000).gameObject);
		m.promptsWin10 = Prompts("win10");
		m.promptsWin7 = Prompts("win7");
		m.endScreen = Inactive(FullScreen("End Screen", "end screen", 31000).gameObject);

		m.egg = EggPrefab();
		// plant0 is an array that holds only one plant prefab.
		m.plant0 = new[] { PlantPrefab() };
		m.strawberry = StrawberryPrefab();
		m.bird = BirdPrefab();
		m.gravestone = GravePrefab();
		return m;
	}

	static GameObject[] Prompts(string os)
	{
		var prompts = new GameObject[4];
		for (int i = 0; i < prompts.Length; i++)
		{
			// i runs from 0 to 3, giving positions (-3, 1.5), (-1, 0.5), (1, -0.5) and (3, -1.5)
			// and names such as "Prompt win7 1" to "Prompt win7 4".
			var p = Obj("Prompt " + os + " " + (i + 1), null, -3 + 2 * i, 1.5f - i);
			Spr(p, "error prompt " + os + " " + (i + 1));
			prompts[i] = Inactive(p);
		}
		return prompts;
	}

	/// <summary>Menu buttons: 0 and the credits on screen; 1, 2 and 4 in the quit menu.</summary>
	static void Buttons()
	{
		var holder = Obj("Quit Menu Holder");
		var menu = Obj("Quit Menu", holder);
		Spr(menu, "quit menu panel", 1000);

		// The quit and credits buttons have no parent, so they stay active after the menu is
		// deactivated. Every button, parented or not, still gets the menu as its quitMenu.
		Button(0, "quit button", null, 8.8f, 4.6f, menu);
		Button(10, "credits button 1", null, -8.8f, 4.6f, menu);
		Button(11, "credits button 2", null, -7.9f, 4.6f, menu);
		Button(12, "credits button 3", null, -7.0f, 4.6f, menu);
		Button(1, "no button", menu, 1.2f, -0.6f, menu);
		Button(2, "yes button", menu, -1.2f, -0.6f, menu);
		Button(4, "close button", menu, 2.2f, 1.2f, menu);
		// Deactivating the menu also hides its child buttons 1, 2 and 4.
		Inactive(menu);
		// closed: scaled after building, as parenting keeps world scale
		holder.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// The collider is what lets the cursor find the button: TransparentWindow raycasts at the
	/// mouse each frame and hands the hits to MouseController. Button order 1001 draws above the
	/// panel's 1000.
	/// </summary>
	static ButtonFunction Button(int id, string sprite, GameObject parent, float x, float y, GameObject quitMenu)
	{
		var go = Obj("button " + id, parent, x, y);
		Spr(go, sprite, 1001);
		go.AddComponent<CircleCollider2D>().radius = 0.4f;
		Voice(go, "click");
		var b = go.AddComponent<ButtonFunction>();
		b.id = id;
		b.quitMenu = quitMenu;
		return b;
	}

	// ---- prefabs ----

	static GameObject EggPrefab()
	{
		var egg = GameHost.Asset("Egg");
		// The egg's start position is set on the asset itself, at 1.5 below the centre.
		egg.transform.position = new Vector3(0, -1.5f, 0);
		Spr(egg, "egg");
		egg.AddComponent<AutoSort>();
		egg.AddComponent<MouseControllable>();
		Voice(egg, "egg crack", "egg hatch", "egg pop", "egg wobble", "shell fade");
		var e = egg.AddComponent<Egg>();
		// There are four crack sprites and four wait times but only three amps, in that order.
		e.eggz = Sprites("egg crack", 4);
		e.waitTimes = new[] { 1.5f, 1.2f, 1f, 0.8f };
		e.amps = new[] { 1f, 1.1f, 1.2f };
		e.RudeBear = CreaturePrefab();
		// the shell pieces, shown when it bursts
		var at = new[] { new Vector2(-0.35f, 0.3f), new Vector2(0.35f, 0.3f), new Vector2(0, 0.55f) };
		e.bursters = new Transform[at.Length];
		for (int i = 0; i < at.Length; i++)
		{
			var piece = Obj("Shell " + (i + 1), egg, at[i].x, at[i].y);
			// The pieces start with their renderers disabled; only the SpriteRenderer is switched
			// off, and the child objects stay active.
			Spr(piece, "egg shell " + (i + 1)).enabled = false;
			e.bursters[i] = piece.transform;
		}
		return egg;
	}

	static GameObject CreaturePrefab()
	{
		var root = GameHost.Asset("RudeBear");
		// the first SpriteRenderer in the hierarchy: RudeBear.Awake takes it as s
		var body = Obj("Sprite", root, 0, 0.362f);
		var bear = root.AddComponent<RudeBear>();
		bear.s = Spr(body, "form 1 happy 1");
		body.AddComponent<AutoSort>().mod = 50;

		// one voice per form; 0 also holds form 1's clips for bite 4, sick 5, evolve 6, happy 7
		bear.transmitters = new AudioTransmitter[4];
		// For f = 2 this gives the child "Voice F2" and the clips "form 2 step 1" to "form 2
		// hurt", ten in the order listed, so index 4 is bite and 9 is hurt.
		for (int f = 1; f <= 4; f++)
		{
			var v = Obj("Voice F" + f, root);
			// Only form 1's voice also gets a looping source, "roll loop", which starts at volume
			// 0.
			if (f == 1)
				Loop(v, "roll loop", 0);
			bear.transmitters[f - 1] = Voice(v, new[] { "step 1", "step 2", "step 3", "step 4", "bite", "sick", "evolve", "happy", "plop", "hurt" }
				.Select(x => "form " + f + " " + x).ToArray());
		}
		// Only the first transmitter is marked as a looper.
		bear.transmitters[0].looper = true;

		bear.colliders = new Collider2D[4];
		for (int f = 1; f <= 4; f++)
		{
			var c = root.AddComponent<CircleCollider2D>();
			// The radius grows 0.15 per form: 0.4, 0.55, 0.7 and 0.85. Setting the offset equal to
			// the radius puts each circle's bottom on the root's origin.
			c.radius = 0.25f + 0.15f * f;
			c.offset = new Vector2(0, c.radius);
			bear.colliders[f - 1] = c;
		}

		// The mouth pivots and attack points climb with the form: the mouths move 0.1 right per
		// form and the attack points 0.3 up.
		bear.mouthPivotForm1 = Obj("Mouth F1", root, 0.25f, 0.45f).transform;
		bear.mouthPivotForm2 = Obj("Mouth F2", root, 0.35f, 0.8f).transform;
		bear.mouthPivotForm3 = Obj("Mouth F3", root, 0.45f, 1.1f).transform;
		bear.mouthPivotForm4 = Obj("Mouth F4", root, 0.55f, 1.4f).transform;
		bear.attackPointForm1 = Obj("Attack Point F1", root, 0, 0.4f).transform;
		bear.attackPointForm2 = Obj("Attack Point F2", root, 0, 0.7f).transform;
		bear.attackPointForm3 = Obj("Attack Point F3", root, 0, 1.0f).transform;
		bear.attackPointForm4 = Obj("Attack Point F4", root, 0, 1.3f).transform;

		// Form 1 is the only form with no walk sprites; forms 2 to 4 get six walk frames each.
		bear.biteSpritesF1 = Sprites("form 1 bite", 3);
		bear.happySpritesF1 = Sprites("form 1 happy", 2);
		bear.sadSpritesF1 = Sprites("form 1 sad", 2);
		bear.deadSpritesF1 = Sprites("form 1 dead", 1);
		bear.sickSpritesF1 = Sprites("form 1 sick", 2);
		bear.attackedSpritesF1 = Sprites("form 1 attacked", 1);
		bear.shitSpritesF1 = Sprites("form 1 shit", 2);
		bear.evolveSpritesF1 = Sprites("form 1 evolve", 4);

		bear.biteSpritesF2 = Sprites("form 2 bite", 2);
		bear.happySpritesF2 = Sprites("form 2 happy", 2);
		bear.sadSpritesF2 = Sprites("form 2 sad", 2);
		bear.deadSpritesF2 = Sprites("form 2 dead", 1);
		bear.sickSpritesF2 = Sprites("form 2 sick", 2);
		bear.attackedSpritesF2 = Sprites("form 2 attacked", 1);
		bear.walkSpritesF2 = Sprites("form 2 walk", 6);
		bear.shitSpritesF2 = Sprites("form 2 shit", 2);
		bear.evolveSpritesF2 = Sprites("form 2 evolve", 4);

		bear.biteSpritesF3 = Sprites("form 3 bite", 2);
		bear.happySpritesF3 = Sprites("form 3 happy", 2);
		bear.sadSpritesF3 = Sprites("form 3 sad", 2);
		bear.deadSpritesF3 = Sprites("form 3 dead", 1);
		bear.sickSpritesF3 = Sprites("form 3 sick", 2);
		bear.attackedSpritesF3 = Sprites("form 3 attacked", 1);
		bear.walkSpritesF3 = Sprites("form 3 walk", 6);
		bear.shitSpritesF3 = Sprites("form 3 shit", 2);
		bear.evolveSpritesF3 = Sprites("form 3 evolve", 4);

		bear.biteSpritesF4 = Sprites("form 4 bite", 2);
		bear.happySpritesF4 = Sprites("form 4 happy", 2);
		bear.sadSpritesF4 = Sprites("form 4 sad", 2);
		bear.deadSpritesF4 = Sprites("form 4 dead", 1);
		bear.sickSpritesF4 = Sprites("form 4 sick", 2);
		bear.attackedSpritesF4 = Sprites("form 4 attacked", 1);
		bear.walkSpritesF4 = Sprites("form 4 walk", 6);
		bear.shitSpritesF4 = Sprites("form 4 shit", 2);
		bear.evolveSpritesF4 = Sprites("form 4 evolve", 4);

		// a berry is worth 1: 3, 4, 5 and 6 berries evolve; two droppings kill form 1, bird hits cost 0.5
		bear.negativeCutoff = new[] { 1.5f, 4f, 6f, 8f, 99f };
		// Both cutoff arrays have five entries, one more than the four forms, and end in 99.
		bear.positiveCutoff = new[] { 3f, 4f, 5f, 6f, 99f };
		bear.shit = new[] { DroppingPrefab() };
		bear.ultimateForm = MonsterPrefab();
		return root;
	}

	/// <summary>The parts every berry has: sprite, drag, draw order, sound, collider.</summary>
	static Berry BerryParts(GameObject go, string sprite, float value, float nomY)
	{
		Spr(go, sprite);
		go.AddComponent<AutoSort>().mod = 10;
		// controllable is set true here for every berry, but the egg's MouseControllable is left
		// at its default.
		go.AddComponent<MouseControllable>().controllable = true;
		// The clip name comes from the sprite name: "berry" gives "berry picked". The strawberry's
		// pickedSprite reuses that same name.
		Voice(go, sprite + " picked");
		go.AddComponent<CircleCollider2D>().radius = 0.3f;
		var b = go.AddComponent<Berry>();
		b.value = value;
		b.nomOffset = new Vector3(0, nomY, 0);
		return b;
	}

	static GameObject PlantPrefab()
	{
		var plant = GameHost.Asset("Plant");
		Spr(plant, "plant");
		plant.AddComponent<AutoSort>();
		plant.AddComponent<Plant>();
		var at = new[] { new Vector2(-0.45f, 0.7f), new Vector2(0.45f, 0.8f), new Vector2(0, 1.2f) };
		for (int i = 0; i < at.Length; i++)
			BerryParts(Obj("Berry " + (i + 1), plant, at[i].x, at[i].y), "berry", 1, 0.2f);
		return plant;
	}

	static GameObject StrawberryPrefab()
	{
		// A strawberry is worth 10, against a plant berry's 1.
		var b = BerryParts(GameHost.Asset("Strawberry"), "strawberry", 10, 0.3f);
		b.popSpawn = true;
		b.pickedSprite = new Sprite("strawberry picked");
		return b.gameObject;
	}

	static GameObject DroppingPrefab()
	{
		// nomOffset.y is also the radius that finds a bird to hit
		var b = BerryParts(GameHost.Asset("Dropping"), "dropping", -1, 0.6f);
		b.iAmShit = true;
		b.randomiseSprite = true;
		b.randomSprites = Sprites("dropping", 3);
		return b.gameObject;
	}

	static GameObject BirdPrefab()
	{
		var root = GameHost.Asset("Bird");
		root.layer = 9;
		// The bird's collider (0.6) is twice a berry's (0.3), so the cursor raycast finds it over
		// a larger area.
		root.AddComponent<CircleCollider2D>().radius = 0.6f;
		var mc = root.AddComponent<MouseControllable>();
		mc.controllable = true;
		mc.merelyClickable = true;
		Voice(root, "bird flee", "bird flap", "bird screech", "bird hit", "bird shat on");
		var b = root.AddComponent<Bird>();
		b.flyingSprites = Sprites("bird fly", 4);
		b.attackingSprites = Sprites("bird attack", 1);
		b.stunnedSprites = Sprites("bird stunned", 1);
		b.shatSprites = Sprites("bird shat on", 1);
		b.backupSprites = Sprites("bird backup", 1);
		// Bird bobs its sprite child up and down
		var body = Obj("Sprite", root);
		Spr(body, "bird fly 1");
		body.AddComponent<AutoSort>();
		return root;
	}

	static GameObject GravePrefab()
	{
		var grave = GameHost.Asset("Gravestone");
		Spr(grave, "gravestone 1");
		grave.AddComponent<AutoSort>();
		grave.AddComponent<Grave>().sprites = Sprites("gravestone", 3);
		return grave;
	}

	static GameObject MonsterPrefab()
	{
		var root = GameHost.Asset("Monster Rude Bear");
		// The monster draws at order 100, above the scenery sprites, which keep the default order
		// 0.
		Spr(root, "monster idle 1", 100);
		Loop(root, "monster rumble");
		Voice(root, "monster smash");
		var m = root.AddComponent<MonsterRudeBear>();
		m.idle = Sprites("monster idle", 4);
		m.smash = Sprites("monster smash", 4);
		m.dead = new Sprite("monster dead");
		return root;
	}

	// ---- 2 Level ----

	static void Level()
	{
		MainCamera(11);

		var nav = Obj("PolyNav");
		// The map provider sits on the same object as the navigation component.
		nav.AddComponent<PolyNav2D>();
		nav.AddComponent<CustomMapProvider>();

		var agent = Walker("Agent", "agent", -7, -7);
		agent.gameObject.AddComponent<ClickToMove>();
		agent.gameObject.AddComponent<DirectionChecker>();
		var depth = agent.gameObject.AddComponent<ChangeSpeedOnDepth>();
		depth.minY = -10;
		depth.maxY = 10;
		depth.minYSpeed = 6;
		depth.maxYSpeed = 3;
		// The frame animator goes on the body child, the agent's s, and not on the agent root.
		var frames = agent.s.gameObject.AddComponent<Frames>();
		frames.walking = Sprites("agent walk", 6);
		frames.idle = Sprites("agent idle", 2);
		var face = Obj("Face", agent.s.gameObject, 0, 0.8f);
		Spr(face, "agent face");
		face.AddComponent<SortByParent>().mod = 1;

		var follower = Walker("Follower", "follower", -8, -6);
		follower.gameObject.AddComponent<FollowTarget>().target = agent.transform;

		var patroller = Walker("Patroller", "patroller", -8, 8);
		// The patroller takes plain Vector2 points. The enemy's WPoints are Transforms, which is
		// why scene objects are made for them below.
		patroller.gameObject.AddComponent<PatrolWaypoints>().WPoints = new List<Vector2> { new Vector2(-8, -8), new Vector2(8, -8), new Vector2(8, 8) };

		// no collider on the enemy: it would block its own sight ray
		var enemy = Walker("Enemy", "enemy", 8, 8);
		enemy.gameObject.AddComponent<Rigidbody2D>();
		var logic = enemy.gameObject.AddComponent<EnemyLogicSelreliaWroteThis>();
		logic.s = enemy.s;
		logic.delayBetweenPoints = 0.5f;
		logic.annoyanceTimeToStartAFight = 2;
		logic.WPoints = new List<Transform>();
		// The enemy's four waypoints are the corners of a 15-unit square centred on the origin.
		var points = new[] { new Vector2(-7.5f, -7.5f), new Vector2(7.5f, -7.5f), new Vector2(7.5f, 7.5f), new Vector2(-7.5f, 7.5f) };
		for (int i = 0; i < points.Length; i++)
			logic.WPoints.Add(Obj("Waypoint " + (i + 1), null, points[i].x, points[i].y).transform);
		var body = GameHost.Asset("Knocked Out Enemy");
		Spr(body, "enemy knocked out");
		body.AddComponent<AutoSort>();
		// The knocked-out body is set on the enemy's PolyNavAgent, not on its logic component.
		enemy.deadington = body;

		// the creature it hunts
		MakeManager(Manager.SkipTo.eggHatched);

		var fade = FullScreen("Fade", "black square", 32000).gameObject.AddComponent<Fade>();
		fade.fadeIn = true;
		fade.black = true;
		Obj("Vlambeer").AddComponent<Vlambeer>();

		var bg = Obj("Background");
		// The background is a MeshRenderer with a material, not a sprite. At z 10 it lies behind
		// the water (z 5) and the sprites (z 0).
		bg.transform.position = new Vector3(0, 0, 10);
		bg.transform.localScale = new Vector3(40, 25, 1);
		bg.AddComponent<MeshRenderer>().material = new Material("sky");
		bg.AddComponent<Parallax>().factor = 1;

		Scenery();
	}

	/// <summary>A nav agent with its body sprite on a child, set as the agent's s.</summary>
	static PolyNavAgent Walker(string name, string sprite, float x, float y)
	{
		var go = Obj(name, null, x, y);
		var agent = go.AddComponent<PolyNavAgent>();
		var body = Obj("Body", go);
		// The body sprite is named from the prefix, so "enemy" gives "enemy idle 1".
		agent.s = Spr(body, sprite + " idle 1");
		body.AddComponent<AutoSort>();
		return agent;
	}

	static void Scenery()
	{
		// The Scenery holder stays empty at build time; the objects below are roots, and only the
		// signpost's SwapParent refers to it.
		var holder = Obj("Scenery");
		var island = Obj("Island", null, -3, 9);
		Spr(island, "floating island", -200);
		island.AddComponent<IslandHover>();
		var sun = Obj("Sun", null, 9, 9.5f);
		Spr(sun, "sun", -300);
		sun.AddComponent<Rostillation>().scaler = true;
		var torch = Obj("Torch", null, -9.5f, 0);
		Spr(torch, "torch 1");
		torch.AddComponent<AutoSort>();
		torch.AddComponent<Frameadvance>().frames = Sprites("torch", 4);
		var villager = Obj("Villager", null, 9, -2);
		Spr(villager, "villager").sharedMaterial = new Material("skew sprite");
		villager.AddComponent<AutoSort>();
		villager.AddComponent<Bob>();
		var marker = Obj("Spawn Marker", null, -7, -7);
		Spr(marker, "spawn marker");
		marker.AddComponent<MakeInvisible>();
		var sign = Obj("Signpost", null, 6, -9);
		Spr(sign, "signpost");
		sign.AddComponent<AutoSort>();
		var swap = sign.AddComponent<SwapParent>();
		swap.newParent = holder.transform;

		Obj("WiggleEverything").AddComponent<WiggleEverything>();
		for (int i = 0; i < 3; i++)
		{
			// Three grass tufts at x -6, 0 and 6, along y -9.5.
			var grass = Obj("Grass " + (i + 1), null, -6 + 6 * i, -9.5f);
			Spr(grass, "grass 1");
			grass.AddComponent<AutoSort>();
			grass.AddComponent<WiggleScript>().sprites = Sprites("grass", 3);
		}
		var water = Obj("Water", null, 0, 0);
		// Obj has already set a local position of zero; this sets z to 5, keeping the water behind
		// the sprites.
		water.transform.position = new Vector3(0, 0, 5);
		water.transform.localScale = new Vector3(10, 10, 1);
		var mesh = water.AddComponent<MeshRenderer>();
		mesh.material = new Material("water 1");
		var wiggle = water.AddComponent<WiggleScript>();
		wiggle.spesh = true;
		wiggle.m = mesh;
		// The renderer's own material is a separate "water 1" instance from the first entry in
		// mats.
		wiggle.mats = new[] { new Material("water 1"), new Material("water 2"), new Material("water 3") };
		wiggle.sprites = Sprites("water", 3); // its count sets the random offset
	}
}
