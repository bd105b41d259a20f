using System;
using Microsoft.Xna.Framework;
using CastleNinja.Utils;

namespace CastleNinja.GameModel.GameObjects
{
    /// <summary>
    /// Base class for tile-grid objects. Locations are in tile units, and moves step by UpdateUnit
    /// until they land on a whole number.
    /// </summary>
    public abstract class GameObject
    {
        #region Protected Members
        /// <summary>
        /// Set on the frame a move starts, so the next MoveTowardWholeLocation call skips its
        /// nudge.
        /// </summary>
        protected bool _justStartedMoving = false;

        protected Vector2 _location = Vector2.Zero;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the location of this object within the game's world.
        /// </summary>
        public virtual Vector2 Location
        {
            get { return _location; }
            set { _location = value; }
        }

        /// <summary>
        /// Gets or sets the amount that this object is updated by. GameObjects
        /// must move by whole units of this value towards whole numbers only.
        /// </summary>
        public virtual float UpdateUnit { get; set; }

        public virtual Direction Direction { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a GameObject
        /// can move.
        /// </summary>
        public virtual bool Moveable { get; set; }

        /// <summary>
        /// A GameObject that is pushable can be moved by another GameObject.
        /// </summary>
        public virtual bool Pushable { get; set; }

        /// <summary>
        /// A GameObject that is walkable allows another GameObject to
        /// free move over it.
        /// </summary>
        public virtual bool Walkable { get; set; }

        /// <summary>
        /// A GameObject that is flying can move over water.
        /// </summary>
        public virtual bool Flying { get; set; }

        public virtual bool GoesOffScreen { get; set; }

        /// <summary>
        /// Gets or sets the sprite to render for this GameObject.
        /// </summary>
        public virtual Sprite Sprite { get; protected set; }
        #endregion

        #region Methods
        public virtual bool IsAtLocation(Vector2 location)
        {
            float deltaX = Math.Abs(Location.X - location.X);
            float deltaY = Math.Abs(Location.Y - location.Y);

            // Counts as a match when each axis is within less than one tile, so an object partway
            // through a move still matches its starting tile.
            return deltaX < 1 && deltaY < 1;
        }

        public virtual bool IsPointedAt(Vector2 targetLocation)
        {
            return (Direction == Direction.Down && targetLocation.IsDirectlyBelow(Location)) ||
                   (Direction == Direction.Up && targetLocation.IsDirectlyAbove(Location)) ||
                   (Direction == Direction.Right && targetLocation.IsDirectlyRightOf(Location)) ||
                   (Direction == Direction.Left && targetLocation.IsDirectlyLeftOf(Location));
        }

        /// <summary>
        /// The checks run in order: walkable, unmovable, already moving, wall, water, edge.
        /// Direction is stored first, even when the move is refused.
        /// </summary>
        public virtual MoveResult StartMove(Direction d, Tile destinationTileType)
        {
            this.Direction = d;

            if (this.Walkable)
            {
                return MoveResult.Walkable;
            }

            if (!this.Moveable)
            {
                return MoveResult.Unmovable;
            }

            // Ignore any move updates until we've finished moving
            if (!this.Location.IsWhole())
            {
                return MoveResult.AlreadyMoving;
            }

            // Are we running/walking into a wall?
            if (destinationTileType == Tile.Wall)
            {
                return MoveResult.Blocked;
            }

            // Are we running into water?
            if (this.Flying == false && destinationTileType == Tile.Water)
            {
                return MoveResult.Blocked;
            }

            // GO!
            if (Nudge())
            {
                _justStartedMoving = true;
                return MoveResult.Success;
            }
            else
            {
                return MoveResult.Blocked;
            }
        }

        /// <summary>
        /// Called every frame to carry a started move on to the next whole tile.
        /// </summary>
        public virtual void MoveTowardWholeLocation()
        {
            if (!this.Location.IsWhole() && !_justStartedMoving)
            {
                Nudge();
            }

            // Cleared on every call, so the skip applies to one frame only.
            _justStartedMoving = false;
        }

        /// <summary>
        /// Shifts the object one UpdateUnit in its direction and returns false at the grid edge
        /// unless GoesOffScreen is set. The edge check uses exact equality, so it only stops
        /// objects sitting on a whole tile.
        /// </summary>
        protected bool Nudge()
        {
            if (Direction == Direction.Up)
            {
                if (this.GoesOffScreen == false && Location.Y == 0)
                    return false;

                _location.Y -= UpdateUnit;
            }
            else if (Direction == Direction.Down)
            {
                // 12 and 18 are the last row and column, for a grid 19 tiles wide by 13 tall.
                if (this.GoesOffScreen == false && Location.Y == 12)
                    return false;

                _location.Y += UpdateUnit;
            }
            else if (Direction == Direction.Left)
            {
                if (this.GoesOffScreen == false && Location.X == 0)
                    return false;

                _location.X -= UpdateUnit;
            }
            else if (Direction == Direction.Right)
            {
                if (this.GoesOffScreen == false && Location.X == 18)
                    return false;

                _location.X += UpdateUnit;
            }

            return true;
        }
        #endregion
    }
}
