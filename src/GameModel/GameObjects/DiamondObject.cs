using CastleNinja.Utils;
using Microsoft.Xna.Framework.Graphics;

namespace CastleNinja.GameModel.GameObjects
{
    /* Diamond. Walked onto to collect it. Can not be pushed. */
    public class DiamondObject : GameObject
    {
        public DiamondObject()
        {
            UpdateUnit = 0;

            Moveable = false;
            Pushable = false;
            Walkable = true;
            Flying = false;
            GoesOffScreen = false;

            // Four 48x48 frames, sparkling at 8 frames per second.
            Sprite = new Sprite(
                CastleNinjaGame.ContentManager.Load<Texture2D>("Objects\\Diamond"),
                48, 48, new[] { "sparkle" }, new[] { 4 }, new[] { 8 });
        }
    }
}
