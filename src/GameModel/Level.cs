/*
 * Holds one level's data as filled by CastleNinjaLevels.GetLevelFromXmlFile. That loader never
 * sets SkyOverlayContentName, so it stays null there.
 */
using System.Collections.Generic;
using CastleNinja.GameModel.GameObjects;
using Microsoft.Xna.Framework;

namespace CastleNinja.GameModel
{
    public class Level
    {
        public int CannonRotations { get; set; }
        public int[,] Tiles { get; set; }
        public List<GameObject> GameObjects { get; set; }
        public string TitleContentName { get; set; }
        public string GroundOverlayContentName { get; set; }
        public string SkyOverlayContentName { get; set; }
        public Vector2 StartLocation { get; set; }
        public int InitialGemCount { get; set; }
    }
}
