using System.Collections.Generic;

namespace Pathfinding
{
    public class AStar
    {
        static readonly float SQRT_2 = (float)System.Math.Sqrt(2);
        private const int ssBorder = 1;

        /// <summary>
        /// The grid is padded by a one-cell ring that stays null. Neighbour lookups at cx±1, cy±1
        /// never leave the array, and cells on the map edge see null instead.
        /// </summary>
        private PathNode[,] m_SearchSpace;
        private PriorityQueue m_OrderedOpenSet;
        private PathNode[] neighborNodes = new PathNode[8];
        private float[] neighborDist = new float[]
        {
            1, 1, 1, 1,
            SQRT_2, SQRT_2, SQRT_2, SQRT_2
        };
        /// <summary>
        /// This list is static and reused. The next successful Search on any instance clears and
        /// refills it, so callers must copy the returned list to keep it.
        /// </summary>
        private static List<Vector2i> result = new List<Vector2i>();

        public AStar(int mapWidth, int mapHeight)
        {
            m_SearchSpace = new PathNode[mapWidth + ssBorder * 2, mapHeight + ssBorder * 2];
            m_OrderedOpenSet = new PriorityQueue();

            for (int x = 0; x < mapWidth; ++x)
            {
                for (int y = 0; y < mapHeight; ++y)
                {
                    m_SearchSpace[x + ssBorder, y + ssBorder] = new PathNode(x, y);
                }
            }
        }
        protected float Heuristic(PathNode inStart, PathNode inEnd)
        {
            var dx = inStart.X - inEnd.X;
            var dy = inStart.Y - inEnd.Y;

            var Manhattan = System.Math.Abs(dx) + System.Math.Abs(dy);
            var Squared = dx * dx + dy * dy;

            var dist = (float)System.Math.Sqrt(Squared);
            // This blends Euclidean and Manhattan distance. For dx=3, dy=4 it gives 0.4*5 + 0.6*7
            // = 6.2.
            return 0.4f * dist + 0.6f * Manhattan;
        }

        public List<Vector2i> Search(Vector2i inStartNode, Vector2i inEndNode, System.Func<PathNode, PathNode, PathNode, bool> checkValidate)
        {
            // Coordinates are shifted by the border and must lie within 0..mapWidth-1 and
            // 0..mapHeight-1.
            PathNode startNode = m_SearchSpace[inStartNode.x + ssBorder, inStartNode.y + ssBorder];
            PathNode endNode = m_SearchSpace[inEndNode.x + ssBorder, inEndNode.y + ssBorder];
            // This resets isProceeded on every node touched by the previous search, because the
            // flags live on the PathNode objects that searches share.
            m_OrderedOpenSet.Clear();
            // PHASE 1 : initialize starting node

            // Add it to the open set, it's where we will begin searching
            startNode.G = 0; // Starting node's G Value = 0 (cost from start to here)
            startNode.H = Heuristic(startNode, endNode); // It's H value is heuristic from start to end node
            startNode.F = startNode.H; // It's F value is the sum of these 2 costs (G is 0 at this point)
            startNode.cameFrom = null;

            m_OrderedOpenSet.Push(startNode);

            // Keep processing the open set until it is empty
            while (m_OrderedOpenSet.Count > 0) // while there is work to be done
            {
                // PHASE 2 : Mining for the open set
                // Take note that "open" is the set we will search through

                // get the node from the open set that has the smallest F value
                PathNode current = m_OrderedOpenSet.Pop();

                // We're here! We made it, the path has been found, let's rebuild it and return it.
                if (current == endNode)
                {
                    result.Clear();
                    // cameFrom is null here only when start equals end, which gives a one-element
                    // path.
                    if (endNode.cameFrom != null)
                    {
                        // This adds the path from the start node up to the node before the end.
                        // The end itself is appended from the caller's coordinates.
                        ReconstructPathRecursive(endNode.cameFrom);
                    }
                    result.Add(inEndNode);
                    return result;
                }

                // Get the neighbouring nodes of this current node
                // We will check each neighbour to see if we have found a better path

                int cx = current.X + ssBorder;
                int cy = current.Y + ssBorder;
                neighborNodes[0] = m_SearchSpace[cx - 1, cy];
                neighborNodes[1] = m_SearchSpace[cx + 1, cy];
                neighborNodes[2] = m_SearchSpace[cx, cy - 1];
                neighborNodes[3] = m_SearchSpace[cx, cy + 1];

                int count = 4;
                // A diagonal is added only when both orthogonal cells beside it lie inside the
                // map. Entries 4 onward are always diagonals, which matches the SQRT_2 costs in
                // neighborDist.
                if (neighborNodes[0] != null && neighborNodes[2] != null)
                    neighborNodes[count++] = m_SearchSpace[cx - 1, cy - 1];
                if (neighborNodes[1] != null && neighborNodes[2] != null)
                    neighborNodes[count++] = m_SearchSpace[cx + 1, cy - 1];
                if (neighborNodes[0] != null && neighborNodes[3] != null)
                    neighborNodes[count++] = m_SearchSpace[cx - 1, cy + 1];
                if (neighborNodes[1] != null && neighborNodes[3] != null)
                    neighborNodes[count++] = m_SearchSpace[cx + 1, cy + 1];
                for (int i = 0; i < count; i++)
                {
                    PathNode neighbour = neighborNodes[i];
                    // neighbour is null if it lies outside the map

                    if (neighbour == null || neighbour.isProceeded) // if neighbour is outside the map or was already processed, ignore it.
                        continue;

                    // A rejected neighbour is not marked, so it can be tried again from another
                    // node. With a null delegate, every in-map cell is accepted.
                    if (checkValidate != null && checkValidate(neighbour, startNode, endNode) == false) 
                        continue;

                    // The g score is the cost from the start to the current position.
                    // It is the current node's G value + the cost of the previous step
                    float temp_g = current.G + neighborDist[i];
                    {
                        // Path is good (so far), let's record it
                        neighbour.cameFrom = current; // make current its parent node
                        // We need to recalculate G and F
                        neighbour.G = temp_g; // Set neighbour's G value to the G value we just calculated
                        neighbour.H = Heuristic(neighbour, endNode); // Calculate and store the H value
                        neighbour.F = neighbour.G + neighbour.H; // Calculate and store the F value
                        m_OrderedOpenSet.Push(neighbour);
                    }
                }
            }
            // The open set ran out without reaching the end node.
            return null; // No path found :(
        }
        private void ReconstructPathRecursive(PathNode current_node)
        {
            PathNode parent = current_node.cameFrom;

            if (parent != null)
            {
                ReconstructPathRecursive(parent);
            }

            result.Add(new Vector2i(current_node.X, current_node.Y));
        }
    }

    public class PriorityQueue
    {
        private int firstIndex = 0;
        private List<PathNode> InnerList = new List<PathNode>();

        public PriorityQueue()
        {
        }
        public void Push(PathNode item)
        {
            int childIndex = InnerList.Count;
            InnerList.Add(item);
            // The flag is set on push, not on pop. A node therefore enters the queue at most once
            // per search and keeps the G and cameFrom from its first discovery.
            item.isProceeded = true;
            while (true)
            {
                if (childIndex <= firstIndex) break;
                // Heap index arithmetic is relative to firstIndex. With firstIndex=3, child 6 has
                // parent 3 + (6-3-1)/2 = 4.
                int parentIndex = firstIndex + (childIndex - firstIndex - 1) / 2;
                if (InnerList[childIndex].F < InnerList[parentIndex].F)
                {
                    PathNode temp = InnerList[childIndex];
                    InnerList[childIndex] = InnerList[parentIndex];
                    InnerList[parentIndex] = temp;
                    childIndex = parentIndex;
                }
                else break;
            }
        }
        /// <summary>
        /// This throws on an empty queue; Search calls it only while Count &gt; 0.
        /// </summary>
        public PathNode Pop()
        {
            PathNode result = InnerList[firstIndex];
            int lastIndex = InnerList.Count - 1;
            InnerList[firstIndex] = InnerList[lastIndex];
            InnerList.RemoveAt(lastIndex);
            int parentIndex = firstIndex;
            while (true)
            {
                int childIndex = firstIndex + (parentIndex - firstIndex) * 2 + 1;
                if (childIndex >= InnerList.Count) break;
                if (childIndex + 1 < InnerList.Count && InnerList[childIndex + 1].F < InnerList[childIndex].F)
                    childIndex++;
                if (InnerList[childIndex].F < InnerList[parentIndex].F)
                {
                    PathNode temp = InnerList[childIndex];
                    InnerList[childIndex] = InnerList[parentIndex];
                    InnerList[parentIndex] = temp;
                    parentIndex = childIndex;
                }
                else break;
            }
            // Popped nodes are kept in front of firstIndex instead of being dropped, so Clear can
            // still reset their isProceeded flags. The heap occupies InnerList from firstIndex to
            // the end, and this insert shifts it right by one as firstIndex advances.
            InnerList.Insert(firstIndex++, result);
            return result;
        }
        public void Clear()
        {
            for (int i = 0; i < InnerList.Count; i++)
            {
                InnerList[i].isProceeded = false;
            }
            firstIndex = 0;
            InnerList.Clear();
        }
        public int Count
        {
            get
            {
                return InnerList.Count - firstIndex;
            }
        }
    }
}
