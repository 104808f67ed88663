/*
 * Finds a shortest path with A* over PathNode objects whose links are indices into allNodes, using
 * straight-line distance both as the step cost and as the estimate to the goal. The open set is a
 * Heap and the closed set a HashSet, and costs and parents are written onto the nodes themselves.
 * The path goes to the callback as positions from start to end, or null when the goal cannot be
 * reached.
 */
using System.Collections.Generic;
using UnityEngine;


namespace PolyNav
{
    public static class AStar
    {
        public static void CalculatePath(PathNode startNode, PathNode endNode, List<PathNode> allNodes, System.Action<Vector2[]> callback)
        {
            var points = Internal_CalculatePath(startNode, endNode, allNodes);
            callback.Invoke(points);
        }

        static Vector2[] Internal_CalculatePath(PathNode startNode, PathNode endNode, List<PathNode> allNodes)
        {
            // Capacity is the node count; closed nodes are skipped and the Contains checks keep
            // each node in the heap at most once.
            var open = new Heap<PathNode>(allNodes.Count);
            var closed = new HashSet<PathNode>();
            bool completed = false;

            open.Add(startNode);
            while (open.Count > 0)
            {
                var current = open.RemoveFirst();
                if (current == endNode)
                {
                    completed = true;
                    break;
                }

                closed.Add(current);
                var links = current.links;

                for (int i = 0; i < links.Count; i++)
                {
                    var link = allNodes[links[i]];
                    if (closed.Contains(link))
                        continue;

                    float newGCost = current.gCost + GetDistance(current, link);
                    // A node not yet in the open set is always overwritten, so costs left on it by
                    // an earlier search cannot block it.
                    if (newGCost < link.gCost || !open.Contains(link))
                    {
                        link.gCost = newGCost;
                        link.hCost = GetDistance(link, endNode);
                        link.parent = current;

                        if (!open.Contains(link))
                        {
                            open.Add(link);
                        }
                        else
                        {
                            open.UpdateItem(link);
                        }
                    }
                }
            }

            if (completed)
            {
                var points = new List<Vector2>();

                // Follows parent links back from the goal and then reverses them; when start
                // equals end the result is only the start position.
                for (var node = endNode; node != startNode; node = node.parent)
                    points.Add(node.pos);
                points.Add(startNode.pos);
                points.Reverse();

                return points.ToArray();
            }

            return null;
        }

        static float GetDistance(PathNode a, PathNode b)
        {
            return (a.pos - b.pos).magnitude;
        }
    }
}
