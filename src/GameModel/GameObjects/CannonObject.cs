/*
 * Defines a fixed cannon whose facing drives its sprite, with an idle animation and a firing
 * animation carrying the -anim suffix for each direction. StartFire switches idle to firing. When
 * a firing animation restarts, the shared handler raises Fired and returns the sprite to idle.
 */
using System;
using CastleNinja.Utils;
using Microsoft.Xna.Framework.Graphics;

namespace CastleNinja.GameModel.GameObjects
{
    public class CannonObject:GameObject
    {
        #region Properties
        public bool Firing { get; set; }

        public override Direction Direction
        {
            get
            {
                return base.Direction;
            }
            // The sprite must exist before Direction is set, which the constructor ensures.
            // Setting Direction replaces any firing animation with the matching idle one.
            set
            {
                base.Direction = value;

                if (value == Direction.Down)
                    this.Sprite.CurrentAnimation = "down";
                else if (value == Direction.Up)
                    this.Sprite.CurrentAnimation = "up";
                else if (value == Direction.Left)
                    this.Sprite.CurrentAnimation = "left";
                else if (value == Direction.Right)
                    this.Sprite.CurrentAnimation = "right";
            }
        }
        #endregion

        public event Action<CannonObject> Fired;

        public CannonObject()
        {
            // Fired is raised before the suffix is stripped, so subscribers still see the firing
            // animation as current.
            Action firedHandler = () =>
                                      {
                                          if (Fired != null)
                                          {
                                              Fired(this);
                                          }
                                          this.Sprite.CurrentAnimation = Sprite.CurrentAnimation.Replace("-anim", "");
                                      };

            // Cannons never move. Because they are not Moveable, StartMove returns Unmovable, and
            // an UpdateUnit of 0 would make Nudge add nothing.
            this.UpdateUnit = 0;
            this.Moveable = false;
            this.Pushable = false;
            this.Walkable = false;
            this.Flying = false;
            this.GoesOffScreen = false;
            this.Firing = false;

            // Idle animations have one frame and firing animations have two.
            this.Sprite = new Sprite(CastleNinjaGame.ContentManager.Load<Texture2D>(@"Objects\Cannon"), 48, 48,
                                     new[] {"right", "right-anim", "left", "left-anim", "up", "up-anim", "down", "down-anim"},
                                     new[] {1, 2, 1, 2, 1, 2, 1, 2}, new[] {0, 10, 0, 10, 0, 10, 0, 10});

            this.Sprite.AnimatedTextures["right-anim"].AnimationRestarting += () => firedHandler();
            this.Sprite.AnimatedTextures["left-anim"].AnimationRestarting += () => firedHandler();
            this.Sprite.AnimatedTextures["up-anim"].AnimationRestarting += () => firedHandler();
            this.Sprite.AnimatedTextures["down-anim"].AnimationRestarting += () => firedHandler();
        }

        public void StartFire()
        {
            // At most one branch can match, because each sets a -anim name that no later test
            // compares against. A cannon already firing is left alone.
            if (this.Sprite.CurrentAnimation == "left")
                this.Sprite.CurrentAnimation = "left-anim";
            if (this.Sprite.CurrentAnimation == "right")
                this.Sprite.CurrentAnimation = "right-anim";
            if (this.Sprite.CurrentAnimation == "up")
                this.Sprite.CurrentAnimation = "up-anim";
            if (this.Sprite.CurrentAnimation == "down")
                this.Sprite.CurrentAnimation = "down-anim";
        }
    }
}
