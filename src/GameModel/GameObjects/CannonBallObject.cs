using CastleNinja.Utils;
using Microsoft.Xna.Framework.Graphics;

namespace CastleNinja.GameModel.GameObjects
{
    /* Cannonball. Flies over water and leaves the board at its edge. */
    public class CannonBallObject : GameObject
    {
        /// <summary>
        /// A ball starts 0.75 tile out of its cannon; one step of 0.25 puts it on a whole tile.
        /// </summary>
        public CannonBallObject()
        {
            UpdateUnit = 0.25F;

            Moveable = true;
            Pushable = false;
            Walkable = false;
            Flying = true;
            GoesOffScreen = true;

            // One static 48x48 frame.
            Sprite = new Sprite(
                CastleNinjaGame.ContentManager.Load<Texture2D>("Objects\\CannonBall"),
                48, 48, new[] { "static" }, new[] { 1 }, new[] { 0 });
        }
    }
}
