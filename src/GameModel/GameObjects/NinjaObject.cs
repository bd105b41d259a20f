using CastleNinja.Utils;
using Microsoft.Xna.Framework.Graphics;

namespace CastleNinja.GameModel.GameObjects
{
    /* The player. Walks at a brick's pace so it can push one, and cannot cross water. */
    public class NinjaObject : GameObject
    {
        private bool _controllerMoving;

        /// <summary>
        /// Facing picks the idle or walking animation of that side.
        /// </summary>
        public override Direction Direction
        {
            get { return base.Direction; }
            set
            {
                base.Direction = value;
                UpdateAnimation();
            }
        }

        /// <summary>
        /// Set each frame while a direction is held, to play the walking animation.
        /// </summary>
        public bool ControllerMoving
        {
            get { return _controllerMoving; }
            set
            {
                _controllerMoving = value;
                UpdateAnimation();
            }
        }

        public NinjaObject()
        {
            UpdateUnit = 0.125F;

            Moveable = true;
            Pushable = false;
            Walkable = false;
            Flying = false;
            GoesOffScreen = false;

            // 48x48 frames: one idle and four walking frames a facing, then the death and
            // victory animations.
            Sprite = new Sprite(
                CastleNinjaGame.ContentManager.Load<Texture2D>("Objects\\Ninja"), 48, 48,
                new[] { "up", "right", "down", "left", "up-walk", "right-walk", "down-walk", "left-walk", "death-anim", "victory-anim" },
                new[] { 1, 1, 1, 1, 4, 4, 4, 4, 6, 6 },
                new[] { 0, 0, 0, 0, 10, 10, 10, 10, 6, 6 });
        }

        private void UpdateAnimation()
        {
            Sprite.CurrentAnimation = Direction.ToString().ToLower() + (ControllerMoving ? "-walk" : "");
        }
    }
}
