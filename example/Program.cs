using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// dotnet run --project example -- SCENE [SKIPTO], then typed commands on standard input:
/// mouse X Y, press, release, hold NAME, let NAME, wait SECONDS, show, gizmos [NAME] (the rest of
/// the line).
/// </summary>
static class Program
{
	static int Main(string[] args)
	{
		int scene = 0;
		if (args.Length > 0 && !int.TryParse(args[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out scene))
		{
			Console.Error.WriteLine("not a scene index: " + args[0]);
			return 2;
		}
		if (args.Length > 1)
		{
			// a name or a number
			Manager.SkipTo skip;
			if (!Enum.TryParse(args[1], true, out skip) || !Enum.IsDefined(typeof(Manager.SkipTo), skip))
			{
				Console.Error.WriteLine("not a Manager.SkipTo: " + args[1]);
				return 2;
			}
			Scenes.SkipTo = skip;
		}

		GameHost.Boot(Scenes.BuildList, scene);

		string line;
		while (!GameHost.HasQuit && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length > 0 && !Do(w, line.Trim().Substring(w[0].Length).Trim()))
				Console.Error.WriteLine("unknown command: " + line.Trim());
		}
		return 0;
	}

	/// <summary>Runs one command; false when it isn't one.</summary>
	static bool Do(string[] w, string rest)
	{
		float x, y;
		switch (w[0])
		{
			case "mouse":
				if (w.Length != 3 || !Num(w[1], out x) || !Num(w[2], out y))
					return false;
				GameHost.Mouse(x, y);
				return true;
			case "press":
			case "release":
				if (w.Length != 1)
					return false;
				GameHost.MouseButton(w[0] == "press");
				return true;
			case "hold":
			case "let":
				if (w.Length != 2)
					return false;
				GameHost.Key(w[1], w[0] == "hold");
				return true;
			case "wait":
				if (w.Length != 2 || !Num(w[1], out x) || x < 0)
					return false;
				GameHost.Run(x);
				return true;
			case "show":
				if (w.Length != 1)
					return false;
				Console.Write(GameHost.Show());
				return true;
			case "gizmos":
				// the name may hold spaces ("button 0")
				GameHost.Gizmos(rest.Length > 0 ? rest : null);
				return true;
		}
		return false;
	}

	static bool Num(string s, out float v)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
	}
}
