namespace Pathfinding
{
    /// <summary> A cell of the A* search space. </summary>
    public class PathNode
    {
        public PathNode cameFrom;
        public float F;
        public float G;
        public float H;
        public bool isProceeded;

        public PathNode(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
    }
}
