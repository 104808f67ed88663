// Stand-in for the PolyNav 2D navigation package: a graph node for AStar, linked to other nodes by index.
using System.Collections.Generic;
using UnityEngine;

namespace PolyNav
{
	public class PathNode : IHeapItem<PathNode>
	{
		public Vector2 pos;
		public List<int> links = new List<int>();
		public float gCost;
		public float hCost;
		public PathNode parent;

		public int heapIndex { get; set; }

		public float fCost => gCost + hCost;

		public PathNode(Vector2 pos)
		{
			this.pos = pos;
		}

		// Lower fCost comes first; on a tie, lower hCost (closer to the goal) comes first.
		public int CompareTo(PathNode other)
		{
			int compare = fCost.CompareTo(other.fCost);
			if (compare == 0)
				compare = hCost.CompareTo(other.hCost);
			return compare;
		}
	}
}
