// Stand-in for the Unity engine: input, screen, camera, debug output and gizmos.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0, Mouse1, Mouse2
	}

	/// <summary>What the host set: held keys, buttons and mouse buttons, axes and the mouse position.</summary>
	public static class Input
	{
		static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition { get; internal set; }

		internal static void Clear() { held.Clear(); before.Clear(); axes.Clear(); mousePosition = Vector3.zero; }
		internal static void Set(string id, bool down) { if (down) held.Add(id); else held.Remove(id); }
		internal static void SetAxis(string name, float value) => axes[name] = value;
		internal static void EndFrame() => before = new HashSet<string>(held);

		static bool Held(string id) => held.Contains(id);
		static bool Down(string id) => held.Contains(id) && !before.Contains(id);
		static bool Up(string id) => !held.Contains(id) && before.Contains(id);

		public static bool GetMouseButton(int button) => Held("mouse" + button);
		public static bool GetMouseButtonDown(int button) => Down("mouse" + button);
		public static bool GetMouseButtonUp(int button) => Up("mouse" + button);
		public static bool GetKey(KeyCode key) => Held("key" + key);
		public static bool GetKeyDown(KeyCode key) => Down("key" + key);
		public static bool GetButton(string name) => Held("button" + name);
		public static bool GetButtonDown(string name) => Down("button" + name);
		public static bool GetButtonUp(string name) => Up("button" + name);
		/// <summary>
		/// An axis never set gives 0; Unity throws an ArgumentException for an axis not set up in
		/// its input settings.
		/// </summary>
		public static float GetAxisRaw(string name) => axes.TryGetValue(name, out var v) ? v : 0;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 by 1080; Unity reports the real screen or window size.
		/// </summary>
		public static int width => 1920;
		public static int height => 1080;
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public static class Application
	{
		public static void Quit() => Engine.quit = true;
		/// <summary>
		/// Prints "open" and the address to standard output instead of opening a browser.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("open " + url);
	}

	/// <summary>Log lines go to standard error.</summary>
	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	/// <summary>Prints what it draws, during a gizmo pass only.</summary>
	public static class Gizmos
	{
		static void Draw(string what) { if (Engine.gizmoPass) Console.WriteLine(what); }
		public static void DrawSphere(Vector3 center, float radius) => Draw("gizmo sphere " + (Vector2)center + " r " + radius);
		public static void DrawLine(Vector3 from, Vector3 to) => Draw("gizmo line " + (Vector2)from + " " + (Vector2)to);
	}

	/// <summary>An orthographic camera: maps screen pixels to the world and back.</summary>
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;

		/// <summary>
		/// First enabled camera; Unity picks the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => Engine.Components<Camera>().FirstOrDefault(c => c.enabled);

		Vector3 half => new Vector3(orthographicSize * Screen.width / Screen.height, orthographicSize, 1);

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var local = new Vector3((p.x / Screen.width * 2 - 1) * half.x, (p.y / Screen.height * 2 - 1) * half.y, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((local.x / half.x + 1) / 2 * Screen.width, (local.y / half.y + 1) / 2 * Screen.height, local.z);
		}
	}
}
