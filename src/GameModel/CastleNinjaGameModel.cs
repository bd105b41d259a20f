/*
 * Runs one game session: it holds the loaded level, the single ninja and the lives, and each
 * Update call advances exactly one of three states, chosen by Dead, then LevelOver, then normal
 * play. Normal play applies cannon turns, animates every sprite, moves the ninja and pushed
 * objects on a 25 ms step and cannon balls on a 10 ms step, then checks for ball hits and diamond
 * pickups. Setting CurrentLevelIndex loads a level, moves every cannon's Fired subscription to it
 * and puts the ninja at the start. The four events are raised directly, so each needs a handler
 * before it fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using CastleNinja.GameModel.GameObjects;
using CastleNinja.Utils;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace CastleNinja.GameModel
{
    public class CastleNinjaGameModel
    {
        // level properties
        private int _currentLevelIndex;
        private Level _currentLevel;

        // update timers
        private NinjaObject _ninja = new NinjaObject();
        /// <summary>
        /// Milliseconds gathered since the last ninja and object step. It is reset to zero rather
        /// than reduced, so leftover time is dropped: with 16.7 ms frames the total reaches 33.4 on
        /// the second frame, so a step runs every other frame.
        /// </summary>
        private double _ninjaUpdateMs = 0d;
        /// <summary>
        /// Same scheme with a 10 ms threshold, so at 16.7 ms per frame the balls step on every
        /// frame.
        /// </summary>
        private double _updateCannonsMs = 0d;

        // events
        public event Action NextLevel;
        public event Action GameOver;
        public event Action GameWon;
        public event Action RestartLevel;

        // get/set properties
        public NinjaObject Ninja
        {
            get { return _ninja; }
        }

        /// <summary>
        /// Starts at 3 and drops in KillNinja; GameOver is raised only after the death countdown
        /// ends with this at 0.
        /// </summary>
        public int Lives { get; set; }
        public int CurrentLevelIndex
        {
            get { return _currentLevelIndex; }
            set
            {
                // Unhooks the outgoing level's cannons, since OnCannonFired adds balls to
                // whichever level is current.
                if (_currentLevel != null)
                {
                    _currentLevel.GameObjects.Where(o => o is CannonObject).ToList().ForEach(obj =>
                    {
                        (obj as CannonObject).Fired -= OnCannonFired;
                    });
                }

                _currentLevelIndex = value;
                _currentLevel = CastleNinjaLevels.GetLevel(value);
                // The same ninja instance joins each loaded level's object list, so the sprite
                // loop and GetObjectAt see it like any other object.
                _currentLevel.GameObjects.Add(_ninja);

                _currentLevel.GameObjects.Where(o => o is CannonObject).ToList().ForEach(c =>
                {
                    (c as CannonObject).Fired += OnCannonFired;
                });

                _ninja.Location = _currentLevel.StartLocation;
            }
        }
        public Level CurrentLevel
        {
            get { return _currentLevel; }
        }

        /// <summary>
        /// Dead and LevelOver pick the branch in Update; the two countdowns are in milliseconds.
        /// </summary>
        public bool Dead { get; set;}
        public bool LevelOver { get; set; }

        public double DeathCountDown { get; set; }
        public double LevelOverCountDown { get; set; }


        public SoundEffect CannonSound;
        public SoundEffect SwordSound;
        public SoundEffect ItemSound;

        public Song SuicideSong;
        public Song LevelWonSong;

        public CastleNinjaGameModel()
        {
            // Goes through the property setter, so level 1 is loaded and wired here; the ninja
            // field is already built by then.
            CurrentLevelIndex = 1;
            Lives = 3;
            _ninja.Direction = Direction.Down;

            // Needs CastleNinjaGame.ContentManager to be ready before the model is constructed.
            CannonSound = CastleNinjaGame.ContentManager.Load<SoundEffect>("Audio\\Cannon");
            SwordSound = CastleNinjaGame.ContentManager.Load<SoundEffect>("Audio\\Sword");
            ItemSound = CastleNinjaGame.ContentManager.Load<SoundEffect>("Audio\\Item");

            SuicideSong = CastleNinjaGame.ContentManager.Load<Song>("Audio\\Suicide");
            LevelWonSong = CastleNinjaGame.ContentManager.Load<Song>("Audio\\levelwon");
        }

        public void Update(GameTime gt, Direction controllerDirection, bool rotLeft, bool rotRight)
        {
            if (Dead)
            {
                // After KillNinja sets 3000, about 180 frames at 60 fps pass before the level
                // restarts.
                DeathCountDown -= gt.ElapsedGameTime.TotalMilliseconds;
                Ninja.Sprite.Update(gt);

                if (DeathCountDown <= 0d)
                {
                    Ninja.Sprite.CurrentAnimation = "down";
                    // Assigning the index to itself reruns the setter, reloading the level,
                    // re-placing the ninja and rebinding cannons.
                    this.CurrentLevelIndex = this.CurrentLevelIndex;
                    DeathCountDown = 0d;
                    Dead = false;
                    // RestartLevel is raised even when the last life is gone, before GameOver.
                    RestartLevel();

                    if (Lives == 0)
                        GameOver();
                }
            }
            else if (LevelOver)
            {
                // The first level-over frame only switches to the victory animation; it starts
                // advancing on the next frame.
                if (Ninja.Sprite.CurrentAnimation != "victory-anim")
                    Ninja.Sprite.CurrentAnimation = "victory-anim";
                else
                    Ninja.Sprite.Update(gt);

                LevelOverCountDown -= gt.ElapsedGameTime.TotalMilliseconds;

                if (LevelOverCountDown <= 0d)
                {
                    Ninja.Sprite.CurrentAnimation = "down";

                    if (CurrentLevelIndex == CastleNinjaLevels.MaxLevel)
                        GameWon();
                    else
                    {
                        LevelOverCountDown = 0d;
                        LevelOver = false;
                        // The increment goes through the setter, which loads the next level before
                        // NextLevel is raised.
                        CurrentLevelIndex++;
                        NextLevel();
                    }
                }
            }

            else
            {
                // The target is whatever object stands on the tile the ninja faces. Both turns can
                // run in one frame, each spending a rotation, and nothing is spent when no cannon
                // is there.
                if (rotLeft && CurrentLevel.CannonRotations > 0)
                {
                    GameObject aimedCannon = GetObjectAt(Ninja.Location.GetDestination(Ninja.Direction));
                    if (aimedCannon != null && aimedCannon is CannonObject)
                    {
                        // Treats the directions from Up up to Left as a cycle in enum order.
                        // Turning left steps down one value and wraps from Up to Left.
                        aimedCannon.Direction = aimedCannon.Direction > Direction.Up ? aimedCannon.Direction - 1 : Direction.Left;
                        CurrentLevel.CannonRotations--;
                        SwordSound.Play();
                    }
                }
                if (rotRight && CurrentLevel.CannonRotations > 0)
                {
                    GameObject aimedCannon = GetObjectAt(Ninja.Location.GetDestination(Ninja.Direction));
                    if (aimedCannon != null && aimedCannon is CannonObject)
                    {
                        // Turning right steps up one value and wraps from Left back to Up. Each
                        // successful turn spends one of the level's rotations.
                        aimedCannon.Direction = aimedCannon.Direction < Direction.Left ? aimedCannon.Direction + 1 : Direction.Up;
                        CurrentLevel.CannonRotations--;
                        SwordSound.Play();
                    }
                }

                // A copy, since a firing cannon adds its ball to the list during its update.
                CurrentLevel.GameObjects.ToList().ForEach(o => o.Sprite.Update(gt));

                // Set every frame, even between movement steps.
                Ninja.ControllerMoving = (controllerDirection != Direction.None);

                _ninjaUpdateMs += gt.ElapsedGameTime.TotalMilliseconds;
                if (_ninjaUpdateMs > 25d)
                {
                    // The ninja moves first, then all non-ball objects, including the ninja,
                    // advance toward whole tiles.
                    UpdateNinjaFromController(controllerDirection);
                    UpdateObjects();

                    _ninjaUpdateMs = 0d;
                }

                _updateCannonsMs += gt.ElapsedGameTime.TotalMilliseconds;
                if (_updateCannonsMs > 10d)
                {
                    UpdateCannonBalls();
                    _updateCannonsMs = 0d;
                }

                // Hits use IsAtLocation, but diamonds need an exact location match, so a diamond
                // is taken only when the ninja's location equals it exactly.
                GameObject ninjaCannonBall = CurrentLevel.GameObjects.FirstOrDefault(o => o is CannonBallObject && o.IsAtLocation(_ninja.Location));
                if (ninjaCannonBall != null)
                {
                    CurrentLevel.GameObjects.Remove(ninjaCannonBall);
                    
                    // Only marks the ninja dead; the rest of this frame, including the diamond
                    // check, still runs.
                    KillNinja();
                }

                GameObject diamondObj = CurrentLevel.GameObjects.FirstOrDefault(o => o is DiamondObject && o.Location == _ninja.Location);
                if (diamondObj != null)
                {
                    ItemSound.Play(0.5f, 0.0f, 0.0f);
                    CurrentLevel.GameObjects.Remove(diamondObj);
                }

                // Zero diamonds starts a 7000 ms win countdown; this runs once, because the normal
                // branch is skipped while LevelOver is set.
                if (CurrentLevel.GameObjects.Count(o => o is DiamondObject) == 0)
                {
                    LevelOver = true;
                    MediaPlayer.IsRepeating = false;
                    MediaPlayer.Play(LevelWonSong);
                    LevelOverCountDown = 7000;
                }
            }
        }

        /// <summary>
        /// Costs a life and starts the 3000 ms death countdown and animation; the restart itself
        /// happens later in Update.
        /// </summary>
        public void KillNinja()
        {
            this.Lives--;
            Dead = true;
            DeathCountDown = 3000d;

            Ninja.Sprite.CurrentAnimation = "death-anim";
            MediaPlayer.IsRepeating = false;
            MediaPlayer.Play(SuicideSong);
        }

        /// <summary>
        /// Acts only when the ninja is exactly on a tile and a direction is held. It first turns
        /// the ninja, then walks into an empty or walkable tile, or pushes a pushable object when
        /// the tile beyond is in bounds and empty. Cannons are checked only after the ninja's own
        /// move starts.
        /// </summary>
        private void UpdateNinjaFromController(Direction controllerDirection)
        {
            Vector2 destination = _ninja.Location.GetDestination(controllerDirection);
            Vector2 secondaryDestination = destination.GetDestination(controllerDirection);

            if (_ninja.Location.IsWhole() && controllerDirection != Direction.None)
                _ninja.Direction = controllerDirection;

            if (_ninja.Location.IsWhole() && controllerDirection != Direction.None && !destination.IsOutOfMapBounds())
            {
                GameObject obj = GetObjectAt(destination);

                if (obj == null || obj.Walkable)
                {
                    if (_ninja.StartMove(controllerDirection, GetTileAt(destination)) == MoveResult.Success)
                       FireCannons();
                }

                else if (!secondaryDestination.IsOutOfMapBounds() && GetObjectAt(secondaryDestination) == null)
                {
                    // The object takes the ninja's UpdateUnit so both travel together; this is set
                    // before the Pushable check.
                    obj.UpdateUnit = _ninja.UpdateUnit;

                    // The ninja moves only after the pushed object's move succeeds, so a blocked
                    // push leaves both in place.
                    if (obj.Pushable && obj.StartMove(controllerDirection, GetTileAt(secondaryDestination)) == MoveResult.Success)
                    {
                        if (_ninja.StartMove(controllerDirection, GetTileAt(destination)) == MoveResult.Success)
                           FireCannons();
                    }
                }
            }
        }

        /// <summary>
        /// Fires each cannon for which IsPointedAt holds for the ninja's location, skipping cannons
        /// aimed along or against the ninja's heading. For example, a ninja heading Right is fired
        /// on by a cannon facing Down, not by one facing Left.
        /// </summary>
        private void FireCannons()
        {
            CurrentLevel.GameObjects.Where(o => 
                o is CannonObject && 
                o.IsPointedAt(_ninja.Location) && 
                o.Direction != _ninja.Direction && 
                o.Direction != Ninja.Direction.Opposite())
            .ToList()
            .ForEach(aimedCannon =>
            {
                CannonSound.Play(0.5f, 0.0f, 0.0f);
                (aimedCannon as CannonObject).StartFire();
            });
        }

        /// <summary>
        /// Spawns a ball three quarters of a tile ahead of the cannon unless a brick stands
        /// directly in front. The ball then creeps to the next whole tile before its first real
        /// move.
        /// </summary>
        private void OnCannonFired(CannonObject c)
        {
            GameObject obstruction = GetObjectAt(c.Location.GetDestination(c.Direction));

            if (!(obstruction is BrickObject))
            {
                CurrentLevel.GameObjects.Add
                    (
                        new CannonBallObject()
                        {
                            Direction = c.Direction,
                            Location = c.Location.GetDestination(c.Direction, 0.75f)
                        }
                    );
            }
        }

        /// <summary>
        /// Order matters: balls advance, balls that left the map are dropped, then each ball on a
        /// whole tile is removed if a brick is ahead or its next move is blocked, otherwise it
        /// starts that move.
        /// </summary>
        private void UpdateCannonBalls()
        {
            List<GameObject> objectsToRemove = new List<GameObject>();

            #region Ball Update

            CurrentLevel.GameObjects.Where(o => o is CannonBallObject).ToList().ForEach(cannonBall => cannonBall.MoveTowardWholeLocation());

            CurrentLevel.GameObjects.RemoveAll(o => o is CannonBallObject && o.Location.IsOutOfMapBounds());

            CurrentLevel.GameObjects.Where(o => o is CannonBallObject && o.Location.IsWhole()).ToList().ForEach(cannonBall =>
                {
                    Vector2 destination = cannonBall.Location.GetDestination(cannonBall.Direction);
                    GameObject obstruction = GetObjectAt(destination);

                    if (obstruction is BrickObject)
                        objectsToRemove.Add(cannonBall);
                    else
                    {
                        MoveResult result = cannonBall.StartMove(cannonBall.Direction, GetTileAt(cannonBall.Location.GetDestination(cannonBall.Direction)));

                        if (result == MoveResult.Blocked)
                            objectsToRemove.Add(cannonBall);
                    }
                });

            // Removals are gathered during the loop and applied after it.
            objectsToRemove.ForEach(o => CurrentLevel.GameObjects.Remove(o));

            #endregion
        }

        /// <summary>
        /// Advances every non-ball object toward its whole tile, then drops any non-ball object
        /// outside the map.
        /// </summary>
        private void UpdateObjects()
        {
            #region Non-Ball Update

            CurrentLevel.GameObjects.Where(o => !(o is CannonBallObject)).ToList().ForEach(
                o =>
                {
                    o.MoveTowardWholeLocation();
                });

            CurrentLevel.GameObjects.RemoveAll(o => o.Location.IsOutOfMapBounds() && !(o is CannonBallObject));

            #endregion
        }

        /// <summary>
        /// Out-of-map locations read as Tile.Empty. Tiles is indexed [row, column] = [Y, X], and
        /// casting truncates, so location (2.6, 1.3) reads Tiles[1, 2].
        /// </summary>
        private Tile GetTileAt(Vector2 location)
        {
            if (location.IsOutOfMapBounds())
                return Tile.Empty;

            return (Tile)CurrentLevel.Tiles[(int)location.Y, (int)location.X];
        }

        /// <summary>
        /// Returns the first object in list order for which IsAtLocation holds, or null off the map
        /// or when none does.
        /// </summary>
        private GameObject GetObjectAt(Vector2 location)
        {
            if (location.IsOutOfMapBounds())
                return null;

            return CurrentLevel.GameObjects.FirstOrDefault(o => o.IsAtLocation(location));
        }
    }
}
