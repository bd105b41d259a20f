/*
 * Sets up a brick game object. It starts facing Up, can be moved and pushed but not walked on, and
 * neither flies nor goes off screen. It is drawn from the Brick texture at 48x48 with one
 * animation named static.
 */
using CastleNinja.GameModel;
using CastleNinja.Utils;
using Microsoft.Xna.Framework.Graphics;

namespace CastleNinja.GameModel.GameObjects
{
    /* Brick object. Can be pushed. Can not be walked over. */
    public class BrickObject : GameObject
    {
        public BrickObject()
        {
            UpdateUnit = 0.125F;
            Direction = Direction.Up;
            
            Moveable = true;
            Pushable = true;
            Walkable = false;
            Flying = false;
            GoesOffScreen = false;

            // The texture is loaded through the game's static ContentManager, so that must be set
            // up before any brick is constructed.
            Sprite = new Sprite(
                CastleNinjaGame.ContentManager.Load<Texture2D>("Objects\\Brick"),
                48, 48, new[] { "static" }, new[] { 1 }, new[] { 0 } );
        }
    }
}
