/*
 * Runs the main menu: Update moves a five-entry cursor from the keyboard or any of four gamepads
 * and acts on the chosen entry. Draw renders the background and a spinning shuriken beside the
 * selected entry. Choosing the password entry opens the system keyboard asynchronously. Later
 * updates poll the result and jump to the level whose password matches.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using CastleNinja.GameModel;

namespace CastleNinja.Screens
{
    class TitleScreen:IScreen
    {
        CastleNinjaGame _game;
        SpriteBatch _spriteBatch;

        Texture2D _titleScreen;
        Texture2D _menuArrow;

        SoundEffect _swordSound;

        TimeSpan _lastInputTime;

        /// <summary>
        /// Menu entries 0 to 4 are start, password, help, credits and exit.
        /// </summary>
        int _menuIndex = 0;
        float _starRotation = 0f;

        bool _waitingForPassword = false;
        IAsyncResult _passwordResult;

        #region IScreen Members

        public void Initialize(CastleNinjaGame game)
        {
            _game = game;
            _spriteBatch = new SpriteBatch(_game.GraphicsDevice);
            _titleScreen = _game.Content.Load<Texture2D>("titlescreen");
            _menuArrow = _game.Content.Load<Texture2D>("shuriken");

            _swordSound = game.Content.Load<SoundEffect>(@"Audio\Sword");
        }

        public void ReInitialize(GameTime gameTime)
        {
            // Pushing the last input time 500 ms ahead combines with the 250 ms gate in Update, so
            // input is ignored for 750 ms after the screen appears.
            _lastInputTime = gameTime.TotalGameTime+TimeSpan.FromMilliseconds(500);
        }

        public void Update(GameTime gameTime, GamePadState gp, KeyboardState kp)
        {
            int prevIndex = _menuIndex;

            _starRotation += 0.1f;
            // WrapAngle keeps the angle within -π to π, so it never grows without bound at 0.1
            // radians per update.
            _starRotation = MathHelper.WrapAngle(_starRotation);

            if (_waitingForPassword && _passwordResult.IsCompleted)
            {
                // A null result is skipped. Matching ignores case, and index i sets level i+1, so
                // the third password selects level 3.
                string password = Guide.EndShowKeyboardInput(_passwordResult);
                _waitingForPassword = false;

                if (password != null)
                {
                    for (int i = 0; i < CastleNinjaLevels.Passwords.Length; i++)
                    {
                        if (CastleNinjaLevels.Passwords[i].ToUpper() == password.ToUpper())
                        {
                            _game.GameModel.CurrentLevelIndex = i+1;
                            _game.ScreenManager.ChangeScreen(_game.ScreenManager.levelStartScreen);
                        }
                    }
                }
            }

            // Prevent the input from immediately being processed
            if ((gameTime.TotalGameTime - _lastInputTime).TotalMilliseconds > 250)
            {
                // Keyboard keys are tested on every pass, so a key press is taken during the
                // PlayerIndex.One pass and that index is recorded as the player.
                for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
                {
                    gp = GamePad.GetState(index);
                    if (gp.IsButtonDown(Buttons.DPadDown) || gp.IsButtonDown(Buttons.LeftThumbstickDown) || kp.IsKeyDown(Keys.Down))
                    {
                        _lastInputTime = gameTime.TotalGameTime;
                        _menuIndex++;
                    }
                    if (gp.IsButtonDown(Buttons.DPadUp) || gp.IsButtonDown(Buttons.LeftThumbstickUp) || kp.IsKeyDown(Keys.Up))
                    {
                        _lastInputTime = gameTime.TotalGameTime;
                        _menuIndex--;
                    }

                    // There is no wraparound: Down at entry 4 gives 5, which is clamped back to 4.
                    // That equals prevIndex, so no sound plays.
                    _menuIndex = MathHelper.Clamp(_menuIndex, 0, 4);

                    if(_menuIndex!=prevIndex)
                        _swordSound.Play(0.5f, 0, 0);

                    if (gp.IsButtonDown(Buttons.A) || gp.IsButtonDown(Buttons.Start) || kp.IsKeyDown(Keys.Enter) || kp.IsKeyDown(Keys.Space))
                    {
                        CastleNinjaGame.CurrentPlayerIndex = index;
                        _lastInputTime = gameTime.TotalGameTime;

                        switch (_menuIndex)
                        {
                            case 0:
                                _game.ScreenManager.ChangeScreen(_game.ScreenManager.levelStartScreen);
                                break;
                            case 1:
                                _waitingForPassword = true;
                                // The result handle is kept and polled at the top of later
                                // updates.
                                _passwordResult = Guide.BeginShowKeyboardInput(index, "Enter Password", "Enter the level password", "", null, null);
                                break;
                            case 2:
                                _game.ScreenManager.ChangeScreen(_game.ScreenManager.helpScreen);
                                break;
                            case 3:
                                _game.ScreenManager.ChangeScreen(_game.ScreenManager.creditsScreen);
                                break;
                            case 4:
                                _game.Exit();
                                break;
                        }
                    }

                    // _lastInputTime equals the current time only when this pad's input was taken.
                    // Stopping here keeps later pads, and the keyboard rechecked with them, from
                    // acting again in the same update.
                    if (_lastInputTime == gameTime.TotalGameTime)
                        break;
                }
            }
        }

        public void Draw(GraphicsDevice graphics, GameTime gameTime)
        {
            // Entries are 38 pixels apart starting at y 475, so entry 2 places the arrow at 551.
            int menuArrowY = 475 + (_menuIndex * 38);

            graphics.Clear(Color.White);

            _spriteBatch.Begin();
            _spriteBatch.Draw(_titleScreen, new Rectangle(0,0,1280,720), Color.White);
            // Rotation is about texture point (24,24), which is placed at the rectangle's corner
            // (625, menuArrowY).
            _spriteBatch.Draw(_menuArrow, new Rectangle(625, menuArrowY, 25, 25), null, Color.White, _starRotation, new Vector2(24,24), SpriteEffects.None, 0.0f);
            _spriteBatch.End();
        }

        #endregion
    }
}
