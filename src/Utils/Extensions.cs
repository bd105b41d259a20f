using System;
using System.Linq;
using CastleNinja.GameModel;
using Microsoft.Xna.Framework;

namespace CastleNinja.Utils
{
    /// <summary>
    /// Board helpers for locations in tile units on the 19 x 13 grid, and the level file's tiles.
    /// </summary>
    public static class Extensions
    {
        public static Vector2 GetDestination(this Vector2 location, Direction direction)
        {
            return location.GetDestination(direction, 1f);
        }

        public static Vector2 GetDestination(this Vector2 location, Direction direction, float distance)
        {
            switch (direction)
            {
                case Direction.Up:
                    return new Vector2(location.X, location.Y - distance);
                case Direction.Down:
                    return new Vector2(location.X, location.Y + distance);
                case Direction.Left:
                    return new Vector2(location.X - distance, location.Y);
                case Direction.Right:
                    return new Vector2(location.X + distance, location.Y);
                default:
                    return location;
            }
        }

        public static bool IsWhole(this Vector2 location)
        {
            return location.X == Math.Floor(location.X) && location.Y == Math.Floor(location.Y);
        }

        public static bool IsOutOfMapBounds(this Vector2 location)
        {
            return location.X < 0 || location.X > 18 || location.Y < 0 || location.Y > 12;
        }

        // A row or column counts as the same within less than one tile, as in IsAtLocation, so
        // an object partway through a step is still on the line it is leaving or entering.
        public static bool IsDirectlyBelow(this Vector2 location, Vector2 other)
        {
            return Math.Abs(location.X - other.X) < 1 && location.Y > other.Y;
        }

        public static bool IsDirectlyAbove(this Vector2 location, Vector2 other)
        {
            return Math.Abs(location.X - other.X) < 1 && location.Y < other.Y;
        }

        public static bool IsDirectlyLeftOf(this Vector2 location, Vector2 other)
        {
            return Math.Abs(location.Y - other.Y) < 1 && location.X < other.X;
        }

        public static bool IsDirectlyRightOf(this Vector2 location, Vector2 other)
        {
            return Math.Abs(location.Y - other.Y) < 1 && location.X > other.X;
        }

        /// <summary>
        /// Reads one row a line, its values split by commas or spaces, into [row, column].
        /// </summary>
        public static int[,] To2DIntArray(this string text)
        {
            int[][] rows = text.Split('\n')
                .Select(line => line.Split(new[] { ',', ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                .Where(values => values.Length > 0)
                .Select(values => values.Select(Int32.Parse).ToArray())
                .ToArray();

            int[,] result = new int[rows.Length, rows[0].Length];
            for (int row = 0; row < rows.Length; row++)
                for (int col = 0; col < rows[row].Length; col++)
                    result[row, col] = rows[row][col];
            return result;
        }
    }
}
