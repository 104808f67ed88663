// Stand-in for the Unity engine: the host's side (not a Unity class). It loads scenes from a build list,
// runs the game at 60 frames a second, feeds mouse and key input, runs gizmo passes and lists the scene.
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class GameHost
	{
		/// <summary>A fresh engine (time 0, no objects, no input), the build list set and that scene loaded.</summary>
		public static void Boot(Action[] buildList, int scene)
		{
			Engine.Reset();
			Engine.buildList = buildList;
			Engine.Load(scene);
		}

		/// <summary>A prefab root outside the scene: no messages, never found; objects under it are assets too.</summary>
		public static GameObject Asset(string name) => new GameObject(name) { asset = true };

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 60); i > 0 && !Engine.quit; i--) Engine.Frame();
		}

		public static bool HasQuit => Engine.quit;

		/// <summary>The cursor to a world point, through the main camera.</summary>
		public static void Mouse(float x, float y)
		{
			var p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
			Input.mousePosition = new Vector3(p.x, p.y, 0);
		}

		public static void MouseButton(bool down) => Input.Set("mouse0", down);

		/// <summary>A KeyCode by name, and the named button of that name.</summary>
		public static void Key(string name, bool down)
		{
			if (Enum.TryParse(name, out KeyCode key)) Input.Set("key" + key, down);
			Input.Set("button" + name, down);
		}

		public static void Axis(string name, float value) => Input.SetAxis(name, value);

		/// <summary>The editor's part: OnDrawGizmos on every object, OnDrawGizmosSelected on the picked one.</summary>
		public static void Gizmos(string picked)
		{
			Engine.gizmoPass = true;
			try
			{
				foreach (var b in Engine.Components<MonoBehaviour>())
					if (!b.destroyed && b.enabled) Engine.Send(b, "OnDrawGizmos");
				var selected = GameObject.Find(picked);
				if (selected != null)
					foreach (var b in selected.GetComponents<MonoBehaviour>()) Engine.Send(b, "OnDrawGizmosSelected");
			}
			finally { Engine.gizmoPass = false; }
		}

		/// <summary>Each active object, indented under its parent: position, z rotation, scale, sprite, alpha, order, text.</summary>
		public static string Show()
		{
			var text = new StringBuilder();
			foreach (var g in Engine.SceneObjects().Where(g => g.transform.parent == null)) List(g, 0, text);
			return text.ToString();
		}

		static void List(GameObject g, int depth, StringBuilder text)
		{
			var t = g.transform;
			text.Append(new string(' ', depth * 2)).Append(g.name).Append(string.Format(CultureInfo.InvariantCulture,
				" pos {0} rot {1:F0} scale {2}", (Vector2)t.position, t.eulerAngles.z, (Vector2)t.lossyScale));
			var s = g.GetComponent<SpriteRenderer>();
			if (s != null)
				text.Append(string.Format(CultureInfo.InvariantCulture, " sprite '{0}'{1} alpha {2:F2} order {3}",
					s.sprite != null ? s.sprite.name : "", s.enabled ? "" : " (off)", s.color.a, s.sortingOrder));
			var m = g.GetComponent<TextMesh>();
			if (m != null && (g.GetComponent<MeshRenderer>() == null || g.GetComponent<MeshRenderer>().enabled))
				text.Append(" text \"").Append(m.text.Replace("\n", " | ")).Append('"');
			text.AppendLine();
			foreach (var child in t.children.Where(c => c.gameObject.activeSelf)) List(child.gameObject, depth + 1, text);
		}
	}
}
