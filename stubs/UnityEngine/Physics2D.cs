// Stand-in for the Unity engine: circle colliders, ray and circle casts with layer masks, and bodies moved by velocity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		/// <summary>
		/// Only circles have a size here: any other collider casts as a single point at its offset,
		/// where Unity uses the shape's real extent.
		/// </summary>
		internal virtual float Radius => 0;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override float Radius
		{
			get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
		}
	}

	/// <summary>Moves its object by velocity on each fixed step; no gravity, no collisions.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Cast(origin, 0, direction, distance, layerMask).FirstOrDefault();
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Cast(origin, 0, direction, distance, layerMask);
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			Cast(origin, radius, direction, distance, layerMask).FirstOrDefault();

		/// <summary>A query that starts inside a collider hits it at distance 0; a zero direction tests the start only.</summary>
		static RaycastHit2D[] Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			var dir = direction.normalized;
			foreach (var c in Engine.Components<Collider2D>().Where(c => c.enabled && !c.destroyed && (layerMask & 1 << c.gameObject.layer) != 0))
			{
				Vector2 center = c.transform.TransformPoint(c.offset);
				float r = c.Radius + radius;
				Vector2 m = origin - center;
				float t;
				if (m.sqrMagnitude <= r * r) t = 0;
				else
				{
					float b = m.x * dir.x + m.y * dir.y, disc = b * b - (m.sqrMagnitude - r * r);
					if (dir == Vector2.zero || b > 0 || disc < 0) continue;
					t = -b - (float)Math.Sqrt(disc);
					if (t > distance) continue;
				}
				hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + dir * t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}
}
