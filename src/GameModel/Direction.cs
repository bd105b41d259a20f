/*
 * Names the four grid directions plus None. The Opposite extension maps each direction to its
 * reverse, so Up gives Down and Left gives Right.
 */
namespace CastleNinja.GameModel
{
    public enum Direction
    {
        None,
        Up,
        Right,
        Down,
        Left
    }

    public static class DirectionExtensions
    {
        public static Direction Opposite(this Direction d)
        {
            switch (d)
            {
                case Direction.Down:
                    return Direction.Up;
                case Direction.Up:
                    return Direction.Down;
                case Direction.Left:
                    return Direction.Right;
                case Direction.Right:
                    return Direction.Left;
                default:
                    // None, or any value outside the four named directions, maps to None.
                    return Direction.None;
            }
        }

    }
}
