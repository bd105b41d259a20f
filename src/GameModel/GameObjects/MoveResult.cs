/*
 * Lists the outcomes that a game object's move attempt can report.
 */
namespace CastleNinja.GameModel.GameObjects
{
    public enum MoveResult
    {
        Success,
        Blocked,
        AlreadyMoving,
        Unmovable,
        Walkable,
        Die
    }
}
