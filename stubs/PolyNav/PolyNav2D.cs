// Stand-in for the PolyNav 2D navigation package: the scene's navigation map and its corner-graph path finder.
using System.Collections.Generic;
using UnityEngine;

namespace PolyNav
{
	public class PolyNav2D : MonoBehaviour
	{
		// How far corner nodes sit from their corner, and how far a projected point sits inside the edge.
		const float CornerOffset = 0.3f;
		const float EdgeNudge = 0.05f;

		static PolyNav2D _current;

		public static PolyNav2D current
		{
			get
			{
				if (_current == null)
					_current = FindObjectOfType<PolyNav2D>();
				return _current;
			}
		}

		PolyMap map;
		readonly List<PathNode> cornerNodes = new List<PathNode>();

		public class Polygon
		{
			public Vector2[] points;

			public Polygon(Vector2[] points)
			{
				this.points = points ?? new Vector2[0];
			}

			// Even-odd ray test.
			public bool ContainsPoint(Vector2 p)
			{
				bool inside = false;
				for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
				{
					Vector2 a = points[i];
					Vector2 b = points[j];
					if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
						inside = !inside;
				}
				return inside;
			}
		}

		public class PolyMap
		{
			public Polygon outline;
			public Polygon[] holes;

			public PolyMap(Polygon outline, Polygon[] holes)
			{
				this.outline = outline;
				this.holes = holes ?? new Polygon[0];
			}

			public IEnumerable<Polygon> AllPolygons()
			{
				if (outline != null)
					yield return outline;
				foreach (var hole in holes)
					if (hole != null)
						yield return hole;
			}

			// Inside the outline (if any) and outside every hole.
			public bool IsWalkable(Vector2 p)
			{
				if (outline != null && !outline.ContainsPoint(p))
					return false;
				foreach (var hole in holes)
					if (hole != null && hole.ContainsPoint(p))
						return false;
				return true;
			}
		}

		void Awake()
		{
			_current = this;
		}

		void OnDestroy()
		{
			if (_current == this)
				_current = null;
		}

		public void SetCustomMap(PolyMap newMap)
		{
			map = newMap;
			BuildCornerNodes();
		}

		/// <summary>
		/// Finds a path of corner points from start to goal and hands it to the callback before
		/// returning, or null when none exists. Without a map the plane is open.
		/// </summary>
		public void FindPath(Vector2 start, Vector2 goal, System.Action<Vector2[]> callback)
		{
			if (map == null)
			{
				callback(new Vector2[] { start, goal });
				return;
			}
			if (!map.IsWalkable(start) && !ClosestWalkablePoint(start, out start))
			{
				callback(null);
				return;
			}
			if (!map.IsWalkable(goal) && !ClosestWalkablePoint(goal, out goal))
			{
				callback(null);
				return;
			}

			// Copies of the corner nodes, so the temporary start and goal links stay out of the map.
			var nodes = new List<PathNode>(cornerNodes.Count + 2);
			foreach (var corner in cornerNodes)
			{
				var copy = new PathNode(corner.pos);
				copy.links.AddRange(corner.links);
				nodes.Add(copy);
			}
			int cornerCount = nodes.Count;
			var startNode = new PathNode(start);
			var goalNode = new PathNode(goal);
			nodes.Add(startNode);
			nodes.Add(goalNode);
			int goalIndex = cornerCount + 1;

			if (CanSee(start, goal))
				startNode.links.Add(goalIndex);
			for (int i = 0; i < cornerCount; i++)
			{
				if (CanSee(start, nodes[i].pos))
					startNode.links.Add(i);
				if (CanSee(nodes[i].pos, goal))
					nodes[i].links.Add(goalIndex);
			}

			AStar.CalculatePath(startNode, goalNode, nodes, callback);
		}

		void BuildCornerNodes()
		{
			cornerNodes.Clear();
			if (map == null)
				return;

			foreach (var polygon in map.AllPolygons())
			{
				Vector2[] points = polygon.points;
				int n = points.Length;
				for (int i = 0; i < n; i++)
				{
					Vector2 p = points[i];
					Vector2 toCorner = (p - points[(i + n - 1) % n]).normalized;
					Vector2 fromCorner = (points[(i + 1) % n] - p).normalized;
					// Along the corner's bisector; straight corners use the edge normal instead.
					Vector2 dir = toCorner - fromCorner;
					if (dir.magnitude < 0.001f)
						dir = new Vector2(-toCorner.y, toCorner.x);
					dir = dir.normalized * CornerOffset;

					// Whichever side is walkable: inward for the outline, outward for holes.
					Vector2 node = p + dir;
					if (!map.IsWalkable(node))
					{
						node = p - dir;
						if (!map.IsWalkable(node))
							continue;
					}
					cornerNodes.Add(new PathNode(node));
				}
			}

			for (int i = 0; i < cornerNodes.Count; i++)
			{
				for (int j = i + 1; j < cornerNodes.Count; j++)
				{
					if (CanSee(cornerNodes[i].pos, cornerNodes[j].pos))
					{
						cornerNodes[i].links.Add(j);
						cornerNodes[j].links.Add(i);
					}
				}
			}
		}

		// True when the segment crosses no edge and does not pass through any corner.
		bool CanSee(Vector2 a, Vector2 b)
		{
			if (!map.IsWalkable((a + b) * 0.5f))
				return false;
			foreach (var polygon in map.AllPolygons())
			{
				Vector2[] points = polygon.points;
				for (int i = 0; i < points.Length; i++)
				{
					Vector2 c = points[i];
					Vector2 d = points[(i + 1) % points.Length];
					if (SegmentsCross(a, b, c, d) || PointOnSegmentInside(c, a, b))
						return false;
				}
			}
			return true;
		}

		// Nearest point on any edge, nudged a little into the walkable side.
		bool ClosestWalkablePoint(Vector2 p, out Vector2 result)
		{
			result = p;
			bool found = false;
			float bestDistance = float.MaxValue;
			foreach (var polygon in map.AllPolygons())
			{
				Vector2[] points = polygon.points;
				for (int i = 0; i < points.Length; i++)
				{
					Vector2 a = points[i];
					Vector2 b = points[(i + 1) % points.Length];
					Vector2 q = ClosestPointOnSegment(p, a, b);
					float distance = Vector2.Distance(p, q);
					if (distance >= bestDistance)
						continue;

					Vector2 edge = b - a;
					Vector2 normal = new Vector2(-edge.y, edge.x).normalized;
					Vector2 away = q - p;
					Vector2[] candidates = away.magnitude > 0.00001f
						? new Vector2[] { q + away.normalized * EdgeNudge, q + normal * EdgeNudge, q - normal * EdgeNudge }
						: new Vector2[] { q + normal * EdgeNudge, q - normal * EdgeNudge };
					foreach (var candidate in candidates)
					{
						if (map.IsWalkable(candidate))
						{
							result = candidate;
							bestDistance = distance;
							found = true;
							break;
						}
					}
				}
			}
			return found;
		}

		static Vector2 ClosestPointOnSegment(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float lengthSquared = Vector2.Dot(ab, ab);
			if (lengthSquared <= 0f)
				return a;
			float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / lengthSquared);
			return a + ab * t;
		}

		static float Cross(Vector2 a, Vector2 b)
		{
			return a.x * b.y - a.y * b.x;
		}

		// Proper crossing: each segment's ends lie strictly on opposite sides of the other.
		static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
		{
			float o1 = Cross(b - a, c - a);
			float o2 = Cross(b - a, d - a);
			float o3 = Cross(d - c, a - c);
			float o4 = Cross(d - c, b - c);
			return ((o1 > 0 && o2 < 0) || (o1 < 0 && o2 > 0)) && ((o3 > 0 && o4 < 0) || (o3 < 0 && o4 > 0));
		}

		// A polygon corner lying on the segment between its ends (grazing or passing through it).
		static bool PointOnSegmentInside(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float length = ab.magnitude;
			if (length < 0.00001f)
				return false;
			if (Mathf.Abs(Cross(ab, p - a)) / length > 0.0001f)
				return false;
			float t = Vector2.Dot(p - a, ab) / (length * length);
			return t > 0.0001f && t < 0.9999f;
		}
	}
}
