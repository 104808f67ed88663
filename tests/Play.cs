using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's statics outlive a test: one test at a time, and each puts back what it set.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots a scene of the example, as `dotnet run --project example -- SCENE [SKIPTO]` does.</summary>
public abstract class Play : IDisposable
{
	protected static void Boot(int scene, Manager.SkipTo skipTo = Manager.SkipTo.normalGameplay)
	{
		Scenes.SkipTo = skipTo;
		UnityEngine.Random.InitState(7);
		GameHost.Boot(Scenes.BuildList, scene);
	}

	protected static void Wait(float seconds) => GameHost.Run(seconds);

	/// <summary>A line's value in the creature's readout ("state", "form", "-hp", "+hp"), without its cutoff.</summary>
	protected static string Read(string key) =>
		Manager.m.t.text.Split('\n').First(l => l.StartsWith(key + ":")).Substring(key.Length + 1).Split('/')[0];
	protected static float Hp(string key) => float.Parse(Read(key), CultureInfo.InvariantCulture);

	public virtual void Dispose()
	{
		Scenes.SkipTo = Manager.SkipTo.normalGameplay;
		Egg.secondEgg = false;
		Manager.doNotSpawnNewShit = false;
		ButtonFunction.menuOver = false;
		ClickToMove.inputAllowed = true;
		Time.timeScale = 1;
	}
}
