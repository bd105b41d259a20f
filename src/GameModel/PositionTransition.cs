/*
 * Lists the four directions a position transition can take, or None.
 */
namespace CastleNinja.GameModel
{
    public enum PositionTransition
    {
        None,
        Left,
        Right,
        Up,
        Down
    }
}
