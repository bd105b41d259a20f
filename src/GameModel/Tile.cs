namespace CastleNinja.GameModel
{
    /// <summary>
    /// Level map values are cast to this; DrawMap draws only the first four.
    /// </summary>
    public enum Tile
    {
        Grass,
        Water,
        Sand,
        Wall,
        // Off the board; never drawn.
        Empty,
    } ;
}
