/*
 * Shows a full-screen credits image and goes back to the previous screen when B or Back is pressed
 * on any controller. Initialize must run first, because it stores the game and creates the sprite
 * batch and texture that Update and Draw use.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CastleNinja.Screens
{
    class CreditsScreen : IScreen
    {
        private CastleNinjaGame _game;
        private SpriteBatch _spriteBatch;

        private Texture2D _creditsTexture;
        

        public void Initialize(CastleNinjaGame game)
        {
            _game = game;
            _spriteBatch = new SpriteBatch(_game.GraphicsDevice);

            _creditsTexture = _game.Content.Load<Texture2D>("credits");
        }

        public void ReInitialize(GameTime gameTime)
        {
        }

        /* For Credits screen, return to the previous screen on either Back or B button */
        public void Update(GameTime gameTime, GamePadState gp, KeyboardState kp)
        {
            // Every PlayerIndex is polled directly and the passed gp is overwritten, so a press on
            // any pad counts. The keyboard state is not read at all.
            foreach(PlayerIndex index in Enum.GetValues(typeof(PlayerIndex)))
            {
                gp = GamePad.GetState(index);
                if (gp.IsButtonDown(Buttons.B) || gp.IsButtonDown(Buttons.Back))
                    _game.ScreenManager.ChangeToPreviousScreen();
            }
        }

        /* For Credits screen, just draw the screen */
        public void Draw(GraphicsDevice graphics, GameTime gameTime)
        {
            graphics.Clear(Color.Black);

            _spriteBatch.Begin();

            // The texture is stretched to a fixed 1280x720 rectangle whatever its own size.
            _spriteBatch.Draw(_creditsTexture, new Rectangle(0, 0, 1280, 720), Color.White);

            _spriteBatch.End();
        }
    }
}
