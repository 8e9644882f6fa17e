using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// A* over the world's cells. A cell is walkable when its block has no collision, and each step
    /// goes to one of the 8 neighbours, a diagonal costing 14 against 10 for a straight step.
    /// </summary>
    public static class Astar
    {
        public class Node
        {
            public int gridX;
            public int gridY;
            public bool walkable;

            //bookkeeping of the search
            public int gCost;
            public Node parent;
        }

        // Null until the world is generated.
        public static Node[,] nodes;

        public static void CreateGrid()
        {
            nodes = new Node[WorldManager.world.GetLength(0), WorldManager.world.GetLength(1)];
            for (int x = 0; x < nodes.GetLength(0); x++)
            {
                for (int y = 0; y < nodes.GetLength(1); y++)
                {
                    nodes[x, y] = new Node { gridX = x, gridY = y, walkable = !WorldManager.GetBlock(x, y).collision };
                }
            }
        }

        /// <summary>
        /// The steps from the cell holding start to the cell at target, the start cell left out and
        /// the target last. Empty when no path exists.
        /// </summary>
        public static List<Node> FindPath(Vector2 start, Vector2 target)
        {
            List<Node> path = new List<Node>();
            Node startNode = GetNode(start);
            Node targetNode = GetNode(target);
            if (startNode == null || targetNode == null) return path;

            foreach (Node node in nodes) node.gCost = int.MaxValue;
            startNode.gCost = 0;
            PriorityQueue<Node, int> open = new PriorityQueue<Node, int>();
            HashSet<Node> closed = new HashSet<Node>();
            open.Enqueue(startNode, GetDistance(startNode, targetNode));

            while (open.TryDequeue(out Node current, out _))
            {
                if (current == targetNode)
                {
                    for (Node node = targetNode; node != startNode; node = node.parent) path.Add(node);
                    path.Reverse();
                    return path;
                }
                if (!closed.Add(current)) continue;

                for (int x = current.gridX - 1; x <= current.gridX + 1; x++)
                {
                    for (int y = current.gridY - 1; y <= current.gridY + 1; y++)
                    {
                        if (x < 0 || y < 0 || x >= nodes.GetLength(0) || y >= nodes.GetLength(1)) continue;

                        Node neighbour = nodes[x, y];
                        if (!neighbour.walkable || closed.Contains(neighbour)) continue;

                        int cost = current.gCost + GetDistance(current, neighbour);
                        if (cost < neighbour.gCost)
                        {
                            neighbour.gCost = cost;
                            neighbour.parent = current;
                            open.Enqueue(neighbour, cost + GetDistance(neighbour, targetNode));
                        }
                    }
                }
            }

            return path;
        }

        static Node GetNode(Vector2 position)
        {
            int x = Mathf.FloorToInt(position.x);
            int y = Mathf.FloorToInt(position.y);
            if (x < 0 || y < 0 || x >= nodes.GetLength(0) || y >= nodes.GetLength(1)) return null;
            return nodes[x, y];
        }

        static int GetDistance(Node a, Node b)
        {
            // Diagonal steps first, then straight ones. For example, 3 across and 1 up is 14 + 20.
            int dx = System.Math.Abs(a.gridX - b.gridX);
            int dy = System.Math.Abs(a.gridY - b.gridY);
            int diagonal = Mathf.Min(dx, dy);
            return 14 * diagonal + 10 * (dx + dy - 2 * diagonal);
        }
    }
}
