namespace CastleNinja.GameModel
{
    /// <summary>
    /// Level map values are cast to this; DrawMap draws only these four.
    /// </summary>
    public enum Tile
    {
        Grass,
        Water,
        Sand,
        Wall,
    } ;
}
