/*
 * Drives the title and level scenes through GameHost's fake mouse, key and axis input, then checks
 * scene changes, fades and where walkers end up. Click holds the button for one frame and releases
 * it for the next, Near asserts that a point lies within a distance, and OnAWaypoint checks the
 * enemy against every Waypoint transform. The level tests follow the agent around the central
 * hole, the held-mouse and blocked-input rules, the follower and patroller, height-based speed and
 * facing, and the enemy's patrol, punch, cool-off and knockout.
 */
using System.Collections.Generic;
using System.Linq;
using PolyNav;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleAndLevelTests : Play
{
	static int SceneNow => SceneManager.GetActiveScene().buildIndex;
	static Transform T(string name) => GameObject.Find(name).transform;
	static Vector2 P(string name) => T(name).position;
	static float Alpha(string name) => GameObject.Find(name).GetComponent<SpriteRenderer>().color.a;

	/// <summary>
	/// Holding and releasing on separate frames lets the game see both the press and the release.
	/// </summary>
	static void Click(float x, float y)
	{
		GameHost.Mouse(x, y);
		GameHost.MouseButton(true);
		Wait(1 / 60f);
		GameHost.MouseButton(false);
		Wait(1 / 60f);
	}

	static void Near(float x, float y, Vector2 p, float within = 0.05f) =>
		Assert.True(Vector2.Distance(new Vector2(x, y), p) < within, "at " + p + ", not (" + x + ", " + y + ")");

	/// <summary>
	/// Scans every Transform in the scene on each call, matching names that start with Waypoint and
	/// lie within 0.05.
	/// </summary>
	static bool OnAWaypoint(Transform enemy) => GameObject.FindObjectsOfType<Transform>()
		.Any(t => t.name.StartsWith("Waypoint") && Vector2.Distance(t.position, enemy.position) < 0.05f);

	[Fact]
	public void J12_ClickOnTheTitleFadesToBlackAndOpensTheGame()
	{
		Boot(0);
		var music = GameObject.Find("Title").GetComponent<AudioSource>();
		Wait(1);
		Click(0, 0);
		Wait(0.5f);
		// Half a second after the click the fade is part-way, the title music has dropped, and the
		// scene has not changed yet.
		Assert.InRange(Alpha("Fade"), 0.3f, 0.9f);
		Assert.True(music.volume < 0.1f);
		Assert.Equal(0, SceneNow);
		Wait(2);
		Assert.Equal(1, SceneNow);
		// InputManager survives the load, and the fake axis and button read back through it.
		Assert.NotNull(GameObject.Find("InputManager")); // kept across the load
		GameHost.Axis("Horizontal", -0.5f);
		GameHost.Key("B", true);
		Assert.Equal(-0.5f, InputManager.GetAxis("Horizontal"));
		Assert.True(InputManager.GetButton("B"));
	}

	[Fact]
	public void TitleIgnoresAPressBeforeHalfASecondThenTakesButtonA()
	{
		Boot(0);
		Wait(0.3f);
		// A press at 0.3 s comes too early, so nothing fades or loads even after three seconds;
		// the later press of A opens the game.
		GameHost.Key("A", true);
		Wait(0.1f);
		GameHost.Key("A", false);
		Wait(3);
		Assert.Equal(0, SceneNow);
		Assert.Equal(0, Alpha("Fade"));
		GameHost.Key("A", true);
		Wait(3);
		Assert.Equal(1, SceneNow);
	}

	[Fact]
	public void J13_AgentGoesAroundTheHoleOnTheShortestPath()
	{
		Boot(2);
		var agent = T("Agent");
		Click(7, 7);
		float walked = 0;
		Vector2 last = agent.position;
		for (int i = 0; i < 600; i++)
		{
			Wait(1 / 60f);
			Vector2 p = agent.position;
			// Checked every frame: any point inside the 10-by-10 square around the origin fails.
			Assert.False(Mathf.Abs(p.x) < 5 && Mathf.Abs(p.y) < 5, "inside the hole at " + p);
			walked += Vector2.Distance(p, last);
			last = p;
		}
		Near(7, 7, last);
		// by one corner of the hole (about 24.7); around two corners is over 28
		Assert.InRange(walked, 24f, 25.5f);
	}

	[Fact]
	public void DestinationInTheHoleOrOutsideTheMapEndsOnTheNearestEdge()
	{
		Boot(2);
		Click(0, -3);
		Wait(5);
		// (0, -3) lies inside the hole, so the agent stops just below its edge at y -5; (15, -7)
		// lies past the map, so it stops just inside x 10.
		Near(0, -5.05f, P("Agent"));
		Click(15, -7);
		Wait(5);
		Near(9.95f, -7, P("Agent"));
	}

	[Fact]
	public void J14_HeldMouseSendsTheAgentToThePointerOnScreenOnly()
	{
		Boot(2);
		GameHost.Mouse(-7, 0);
		GameHost.MouseButton(true);
		Wait(0.5f);
		Assert.True(P("Agent").y > -6.5f);
		GameHost.Mouse(7, -8);
		Wait(6);
		Near(7, -8, P("Agent"));
		// While the button stays held, moving the pointer retargets the agent, but a pointer off
		// the screen is ignored and the agent stays put.
		GameHost.Mouse(30, 0); // off the screen
		Wait(1);
		Near(7, -8, P("Agent"));
	}

	[Fact]
	public void PressMadeWhileInputIsBlockedMustBeReleasedFirst()
	{
		Boot(2);
		ClickToMove.inputAllowed = false;
		GameHost.Mouse(-7, 5);
		GameHost.MouseButton(true);
		Wait(0.2f);
		ClickToMove.inputAllowed = true;
		Wait(1);
		// A press made while blocked is still not acted on after input returns, so the agent stays
		// at its start (-7, -7) until the button is released.
		Near(-7, -7, P("Agent"));
		GameHost.MouseButton(false);
		Wait(0.1f);
		Click(-7, 5);
		Wait(5);
		Near(-7, 5, P("Agent"));
		// a press and release both made while blocked leave nothing to release
		ClickToMove.inputAllowed = false;
		Click(-7, -7);
		ClickToMove.inputAllowed = true;
		Click(-8, 0);
		Wait(3);
		Near(-8, 0, P("Agent"));
	}

	[Fact]
	public void J15_FollowerChasesTheAgentAndPatrollerLoopsItsPoints()
	{
		Boot(2);
		Wait(0.9f);
		// Within 0.9 s the patroller reaches (-8, 8) exactly.
		Near(-8, 8, P("Patroller"), 0.001f);
		Click(7, -8);
		var points = new[] { new Vector2(-8, -8), new Vector2(8, -8), new Vector2(8, 8) };
		var visits = new List<int>();
		for (int i = 0; i < 30 * 60 && visits.Count < 4; i++)
		{
			Wait(1 / 60f);
			int at = System.Array.FindIndex(points, w => Vector2.Distance(w, P("Patroller")) < 0.02f);
			// A point is recorded only when it differs from the last one recorded, so standing on
			// a point adds it once; 0, 1, 2, 0 shows the loop returning to its start.
			if (at >= 0 && (visits.Count == 0 || visits[visits.Count - 1] != at))
				visits.Add(at);
		}
		Assert.Equal(new[] { 0, 1, 2, 0 }, visits);
		Near(7, -8, P("Follower"));
	}

	[Fact]
	public void J16_SpeedFollowsHeightAndTheSpriteFacesTheWayItWalks()
	{
		Boot(2);
		var agent = GameObject.Find("Agent").GetComponent<PolyNavAgent>();
		Wait(0.1f);
		Assert.Equal(5.55f, agent.maxSpeed, 2); // y -7: 6 down to 3 over y -10..10
		Click(-9, 8);
		Wait(0.5f);
		// Walking left flips the sprite's x scale to -1, and walking right sets it back to 1.
		Assert.Equal(-1, agent.s.transform.localScale.x);
		Wait(6);
		Near(-9, 8, P("Agent"));
		// Speed runs from 6 at y -10 down to 3 at y 10, so at y 8 it is 6 - 3 * 18/20 = 3.3.
		Assert.Equal(3.3f, agent.maxSpeed, 2);
		Click(0, 8);
		Wait(0.5f);
		Assert.Equal(1, agent.s.transform.localScale.x);
	}

	[Fact]
	public void J17_EnemyPatrolsThenSpotsAndPunchesTheCreature()
	{
		Boot(2);
		var enemy = T("Enemy");
		var stops = new HashSet<Vector2>();
		Wait(0.1f);
		// Samples every half second for up to 300 s, collecting distinct waypoint stops until the
		// creature first takes damage.
		for (int i = 0; i < 600 && Hp("-hp") == 0; i++)
		{
			Wait(0.5f);
			if (OnAWaypoint(enemy))
				stops.Add(enemy.position);
		}
		Assert.True(stops.Count >= 2, "the enemy stopped at only " + string.Join(" ", stops) + " by " + Time.time);
		Assert.True(Hp("-hp") > 0, "no punch by " + Time.time);

		// it fought, so once it has cooled off it hunts the next creature too
		for (int i = 0; i < 600 && GameObject.Find("Gravestone(Clone)") == null; i++)
			Wait(0.5f);
		// Waits for a living bear that has not been hurt yet, then times how long the enemy takes
		// to punch it.
		for (int i = 0; i < 600 && !(RudeBear.Exists() && Hp("-hp") == 0); i++)
			Wait(0.5f);
		float hatched = Time.time;
		for (int i = 0; i < 600 && Hp("-hp") == 0; i++)
			Wait(0.5f);
		Assert.True(Hp("-hp") > 0, "the next creature, hatched at " + hatched + ", was left alone until " + Time.time);
	}

	[Fact]
	public void EnemyCoolsOffAfterTenSecondsUnseenAndIsKnockedOutAtZeroHp()
	{
		Boot(2);
		var enemy = GameObject.Find("Enemy");
		var agent = enemy.GetComponent<PolyNavAgent>();
		var logic = enemy.GetComponent<EnemyLogicSelreliaWroteThis>();
		Wait(0.5f);
		logic.TakeDamage();
		// Taking damage switches the enemy to chase speed; it must hold that speed for more than
		// 10 seconds before dropping back to patrol speed 3.5.
		Assert.Equal(agent.chaseSpeed, agent.maxSpeed);
		float hit = Time.time;
		for (int i = 0; i < 60 * 60 && agent.maxSpeed == agent.chaseSpeed; i++)
			Wait(1 / 60f);
		Assert.True(Time.time - hit > 10, "cooled off after " + (Time.time - hit));
		Assert.Equal(3.5f, agent.maxSpeed);
		// back on patrol: it walks to a waypoint
		for (int i = 0; i < 20 * 60 && !OnAWaypoint(enemy.transform); i++)
			Wait(1 / 60f);
		Assert.True(OnAWaypoint(enemy.transform));

		// Counting from 2 covers the hit already given, so the enemy is still standing at one hit
		// short of maxHP.
		for (int i = 2; i < logic.maxHP; i++) // the first hit is above
			logic.TakeDamage();
		Wait(1);
		Assert.True(enemy.activeSelf);
		logic.TakeDamage();
		Wait(0.5f);
		Assert.True(enemy.activeSelf);
		Vector2 at = enemy.transform.position;
		Wait(0.2f);
		// The final hit takes effect after 0.5 to 0.7 s, replacing the enemy with a knocked-out
		// body near its last position.
		Assert.False(enemy.activeSelf);
		var body = GameObject.Find("Knocked Out Enemy(Clone)");
		Assert.NotNull(body);
		Near(at.x, at.y, body.transform.position, 0.2f);
	}
}
