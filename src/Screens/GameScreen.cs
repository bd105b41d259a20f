/*
 * Runs the in-play screen. Update merges gamepad and keyboard input into one direction plus push
 * and rotate press edges and passes them to the game model, unless the pause menu is open, in
 * which case the input drives the menu instead. Draw stacks the background, the level's ground (an
 * overlay image or the tile map), the objects, an optional sky overlay, the stats panel and the
 * menu. Initialize loads the shared content; ReInitialize loads the current level's overlays, so
 * it is what picks up a different level. The previous input states carry over between Update calls
 * to detect new presses.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using Microsoft.Xna.Framework.Content;
using System.Linq;
using CastleNinja.GameModel;
using CastleNinja.GameModel.GameObjects;

namespace CastleNinja.Screens
{
    class GameScreen : IScreen
    {
        private CastleNinjaGame _game;
        /// <summary>
        /// True while the pause menu is open. While it is, Update routes the direction and the A
        /// and B buttons to the menu and passes no movement, push or rotate to the model.
        /// </summary>
        private bool _menuActive = false;
        private SpriteBatch _spriteBatch;

        private Texture2D _grassTexture;
        private Texture2D _waterTexture;
        private Texture2D _sandTexture;
        private Texture2D _wallTexture;
        /// <summary>
        /// These per-level images are set by ReInitialize. Null means the level has none: Draw then
        /// draws the tile map for the ground and skips the sky layer.
        /// </summary>
        private Texture2D _levelGroundOverlayTexture;
        private Texture2D _levelSkyOverlayTexture;
        private Texture2D _backgroundTexture;

        private Texture2D _livesTexture;
        private Texture2D _wrenchTexture;
        private Texture2D _gemTexture;

        private Texture2D _menuTexture;
        private Texture2D _menuHighlightTexture;
        private SpriteFont _menuFont;

        /// <summary>
        /// Input from the previous Update, kept so that push and rotate fire only on the frame a
        /// trigger or key goes down.
        /// </summary>
        private GamePadState _previousGamePadState;
        private KeyboardState _previousKeyboardState;

        /// <summary>
        /// The highlighted menu row, 0 to 3. Pressing A on it kills the ninja, restarts at the
        /// title screen, opens help or exits, in that order.
        /// </summary>
        private int _selectedMenuIndex = 0;

        private SoundEffect _swordSound; // actually "any menu item key pressed" sound
        /// <summary>
        /// Game time of the last menu row change; menu input is ignored until 200 ms have passed
        /// since then.
        /// </summary>
        private TimeSpan _lastMenuInputTime;

        public void Initialize(CastleNinjaGame game)
        {
            _game = game;
            _spriteBatch = new SpriteBatch(_game.GraphicsDevice);

            _menuFont = _game.Content.Load<SpriteFont>("Fonts\\MenuFont");
            // load in sword sound effect which will play whenever a menu key is pressed
            _swordSound = game.Content.Load<SoundEffect>("Audio\\Sword");

            // load in sprite textures

            _grassTexture = _game.Content.Load<Texture2D>("Tiles\\TileGrass");
            _waterTexture = _game.Content.Load<Texture2D>("Tiles\\TileWater");
            _sandTexture = _game.Content.Load<Texture2D>("Tiles\\TileSand");
            _wallTexture = _game.Content.Load<Texture2D>("Tiles\\TileWall");

            _backgroundTexture = _game.Content.Load<Texture2D>("background_level");
            _livesTexture = _game.Content.Load<Texture2D>("life");
            _gemTexture = _game.Content.Load<Texture2D>("Objects\\Diamond2");
            _wrenchTexture = _game.Content.Load<Texture2D>("wrench");

            _menuTexture = _game.Content.Load<Texture2D>("menu");
            _menuHighlightTexture = _game.Content.Load<Texture2D>("menuHighlight");

        }

        public void ReInitialize(GameTime gameTime)
        {
            // reload level-specific textures

            if (_game.GameModel.CurrentLevel.GroundOverlayContentName != null)
            {
                // A failed ground overlay load is tolerated: the texture stays null and Draw falls
                // back to the tile map.
                try
                {
                    _levelGroundOverlayTexture = _game.Content.Load<Texture2D>(_game.GameModel.CurrentLevel.GroundOverlayContentName);
                }
                catch
                {
                    // File didn't exist, never mind
                    _levelGroundOverlayTexture = null;
                }
            }
            else
            {
                _levelGroundOverlayTexture = null;
            }

            // A null sky name means no sky layer is drawn over the objects.
            if (_game.GameModel.CurrentLevel.SkyOverlayContentName != null)
            {
                _levelSkyOverlayTexture = _game.Content.Load<Texture2D>(_game.GameModel.CurrentLevel.SkyOverlayContentName);
            }
            else
            {
                _levelSkyOverlayTexture = null;
            }
        }


        public void Update(GameTime gameTime, GamePadState gp, KeyboardState kp)
        {
            Direction joystickDirection = Direction.None;
            Direction buttonDirection = Direction.None;

            // Takes the stick's stronger axis, then requires it to exceed 0.5. For example, X=0.7
            // and Y=-0.6 gives Right, while X=0.3 and Y=0.2 gives None because the stronger axis
            // is under the threshold.
            if (Math.Abs(gp.ThumbSticks.Left.X) > Math.Abs(gp.ThumbSticks.Left.Y))
            {
                if (Math.Abs(gp.ThumbSticks.Left.X) > 0.5)
                    joystickDirection = (Math.Sign(gp.ThumbSticks.Left.X) == -1 ? Direction.Left : Direction.Right);
            }
            else
            {
                if (Math.Abs(gp.ThumbSticks.Left.Y) > 0.5)
                    joystickDirection = (Math.Sign(gp.ThumbSticks.Left.Y) == -1 ? Direction.Down : Direction.Up);
            }

            // D-pad, stick and arrow keys are merged with the fixed priority Left, Up, Right,
            // Down, so holding Left and Up together gives Left.
            if (gp.IsButtonDown(Buttons.DPadLeft) || joystickDirection == Direction.Left || kp.IsKeyDown(Keys.Left))
                buttonDirection = Direction.Left;
            else if (gp.IsButtonDown(Buttons.DPadUp) || joystickDirection == Direction.Up || kp.IsKeyDown(Keys.Up))
                buttonDirection = Direction.Up;
            else if (gp.IsButtonDown(Buttons.DPadRight) || joystickDirection == Direction.Right || kp.IsKeyDown(Keys.Right))
                buttonDirection = Direction.Right;
            else if (gp.IsButtonDown(Buttons.DPadDown) || joystickDirection == Direction.Down || kp.IsKeyDown(Keys.Down))
                buttonDirection = Direction.Down;
            else
                buttonDirection = Direction.None;


            // Y opens the menu with the first row highlighted; pressing Y while it is already open
            // does nothing.
            if (gp.IsButtonDown(Buttons.Y) && !_menuActive)
            {
                _selectedMenuIndex = 0;
                _menuActive = true;
            }

            if (_menuActive)
            {
                TimeSpan timeSinceLastMenuInput = gameTime.TotalGameTime - _lastMenuInputTime;

                // Every menu action, A and B included, is skipped within 200 ms of the last row
                // change, and only row changes restart that window.
                if (timeSinceLastMenuInput.TotalMilliseconds > 200)
                {
                    // The index stays within 0..3 because the code refuses to step past either
                    // end, so pressing Down on row 3 neither moves nor plays the sound.
                    if (buttonDirection == Direction.Down && _selectedMenuIndex < 3)
                    {
                        ++_selectedMenuIndex;
                        // play a menu "change" sound effect
                        _swordSound.Play();
                        _lastMenuInputTime = gameTime.TotalGameTime;
                    }
                    else if (buttonDirection == Direction.Up && _selectedMenuIndex > 0)
                    {
                        --_selectedMenuIndex;
                        // play a menu "change" sound effect
                        _swordSound.Play();
                        _lastMenuInputTime = gameTime.TotalGameTime;
                    }

                    if (gp.IsButtonDown(Buttons.B))
                    {
                        _menuActive = false;
                    }

                    if (gp.IsButtonDown(Buttons.A))
                    {
                        // Row 1 rebuilds the game model before going to the title screen; row 0
                        // hands the death to the model and stays on this screen.
                        if (_selectedMenuIndex == 0)
                            _game.GameModel.KillNinja();
                        else if (_selectedMenuIndex == 1)
                        {
                            _game.InitializeGameModel();
                            _game.ScreenManager.ChangeScreen(_game.ScreenManager.titleScreen);
                        }
                        else if (_selectedMenuIndex == 2)
                            _game.ScreenManager.ChangeScreen(_game.ScreenManager.helpScreen);
                        else if (_selectedMenuIndex == 3)
                            _game.Exit();
                        // Any A press closes the menu, whatever row is selected.
                        _menuActive = false;
                    }
                }

                // Clearing the direction here keeps the ninja still while the menu is open.
                buttonDirection = Direction.None;
            }

            // Push and rotate fire only on the press edge, so holding a trigger or key acts once.
            // Neither the triggers nor the keys reach the model while the menu is up.
            _game.GameModel.Update(gameTime,
                buttonDirection,
                (((gp.IsButtonDown(Buttons.LeftTrigger) && !_previousGamePadState.IsButtonDown(Buttons.LeftTrigger)) || // only push if LT wasn't previously pressed
                    (kp.IsKeyDown(Keys.A) && !_previousKeyboardState.IsKeyDown(Keys.A))) && // only if A wasn't previously pressed
                        !_menuActive), // only if menu isn't up
                (((gp.IsButtonDown(Buttons.RightTrigger) && !_previousGamePadState.IsButtonDown(Buttons.RightTrigger)) || // only rotate if RT not already down
                    (kp.IsKeyDown(Keys.D) && !_previousKeyboardState.IsKeyDown(Keys.D))) && // only rotate if D not already down
                        !_menuActive) // only if menu isn't up
            );

            // These are saved after the model update so the next frame compares against this one.
            // Saving them earlier would make each press look already held, and push and rotate
            // would never fire.
            _previousKeyboardState = kp;
            _previousGamePadState = gp;
        }

        public void Draw(GraphicsDevice graphics, GameTime gameTime)
        { 
            // 0.9230769 shrinks each 48-pixel tile to about 44.3 pixels, so 19 columns span 842
            // and 13 rows span 576, the size of overlayRectangle.
            double xScale = 0.9230769f;
            double yScale = 0.9230769f;

            // Top-left corner of the playfield on screen, in pixels.
            int startX = 128;
            int startY = 72;

            Rectangle overlayRectangle = new Rectangle(startX, startY, 842, 576);

            graphics.Clear(Color.Black);

            // Within this Begin/End the sprites are drawn in call order, so each later layer
            // covers earlier ones: background, ground, objects, sky, stats, then menu.
            _spriteBatch.Begin();

            _spriteBatch.Draw(_backgroundTexture, new Vector2(0, 0), Color.White);

            if (_levelGroundOverlayTexture != null)
            {
                _spriteBatch.Draw(_levelGroundOverlayTexture, overlayRectangle, Color.White);
            }
            else
            {
                DrawMap(startX, startY, xScale, yScale, graphics);
            }

            DrawObjects(startX, startY, xScale, yScale);

            // A sky overlay covers the objects, in the ground overlay's rectangle.
            if (_levelSkyOverlayTexture != null)
                _spriteBatch.Draw(_levelSkyOverlayTexture, overlayRectangle, Color.White);

            DrawStats(graphics);

            if (_menuActive)
                DrawMenu(graphics);

            _spriteBatch.End();
        }

        /* Called by Draw. Iterate over all objects, draw them */
        private void DrawObjects(int startX, int startY, double xScale, double yScale)
        {
            // Location is in tile units. For example, Location (2, 3) lands at x = 128 + 2 × 44.3
            // = 216 and y = 72 + 3 × 44.3 = 204, with the int cast truncating rather than
            // rounding.
            _game.GameModel.CurrentLevel.GameObjects.ForEach(
                    o => o.Sprite.Draw(_spriteBatch, (int)(startX + xScale * 48.0 * o.Location.X), (int)(startY + yScale * 48.0 * o.Location.Y), xScale, yScale)
                );
        }

        /* Provides default drawing of tiles, for when GroundOverlay is not defined. */
        private void DrawMap(int startX, int startY, double xScale, double yScale, GraphicsDevice graphics)
        {
            // Walks a fixed 13 by 19 grid and indexes Tiles as [row, col], so the level's Tiles
            // array must be at least that size.
            for (int row = 0; row < 13; ++row)
            {
                for (int col = 0; col < 19; ++col)
                {
                    Texture2D tileTexture = null;

                    // Empty, or any value outside the four drawn tiles, leaves tileTexture null,
                    // so the background shows through at that cell.
                    switch ((Tile)_game.GameModel.CurrentLevel.Tiles[row, col])
                    {
                        case Tile.Grass:
                            tileTexture = _grassTexture;
                            break;

                        case Tile.Wall:
                            tileTexture = _wallTexture;
                            break;

                        case Tile.Sand:
                            tileTexture = _sandTexture;
                            break;

                        case Tile.Water:
                            tileTexture = _waterTexture;
                            break;

                        default:
                            break;
                    }

                    if (tileTexture != null)
                    {
                        // Each edge is rounded separately. For example, column 1 starts at
                        // round(128 + 44.3) = 172 and every tile is round(44.3) = 44 pixels wide.
                        _spriteBatch.Draw(tileTexture,
                        new Rectangle((int)Math.Round(startX + (col * 48 * xScale), 0),
                                        (int)Math.Round(startY + (row * 48 * yScale), 0),
                                        (int)Math.Round(48.0 * xScale, 0),
                                        (int)Math.Round(48.0 * yScale, 0)),
                        Color.White);
                    }
                }
            }
        }

        private void DrawStats(GraphicsDevice graphics)
        {
            // The stats panel sits right of the playfield, which ends near x = 970. Its rows are
            // level text, lives, gems and rotations, 35 pixels apart.
            int startX = 1000;
            int startY = 85;

            string levelText = "Level " + _game.GameModel.CurrentLevelIndex;
            // Gems collected are the level's starting count minus the DiamondObjects still
            // present; for example, 5 at the start with 2 left shows 3 gem icons.
            int gemCount = _game.GameModel.CurrentLevel.InitialGemCount - _game.GameModel.CurrentLevel.GameObjects.Where(o => o is DiamondObject).Count();
            int rotationCount = _game.GameModel.CurrentLevel.CannonRotations;
            int lives = _game.GameModel.Lives;

            _spriteBatch.DrawString(_menuFont, levelText, new Vector2(startX + 15, startY), Color.DarkRed);

            // Each row shows at most four 32-pixel icons 35 pixels apart; a count of zero or less
            // draws nothing.
            for (int i = 0; i < Math.Min(lives, 4); ++i)
                _spriteBatch.Draw(_livesTexture, new Rectangle(startX + i * 35, startY + 35, 32, 32), Color.White);

            for (int i = 0; i < Math.Min(gemCount, 4); ++i)
                _spriteBatch.Draw(_gemTexture, new Rectangle(startX + i * 35, startY + 70, 32, 32), Color.White);

            for (int i = 0; i < Math.Min(rotationCount, 4); ++i)
                _spriteBatch.Draw(_wrenchTexture, new Rectangle(startX + i * 35, startY + 105, 32, 32), Color.White);

        }

        private void DrawMenu(GraphicsDevice graphics)
        {
            // Centres the menu image in the viewport.
            float x = graphics.Viewport.Width / 2.0f - _menuTexture.Width / 2.0f;
            float y = graphics.Viewport.Height / 2.0f - _menuTexture.Height / 2.0f;

            _spriteBatch.Draw(_menuTexture,
                new Vector2(x,
                            y),
                Color.White);

            // The highlight steps 52 pixels per row from a 30-pixel inset; for example, row 2 sits
            // at y + 134.
            _spriteBatch.Draw(_menuHighlightTexture, new Vector2(
                x + 30,
                y + 30 + 52 * _selectedMenuIndex),
            Color.White);
        }
    }
}
