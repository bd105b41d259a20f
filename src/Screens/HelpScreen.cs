/*
 * Shows a full-screen help image until B or Back on any controller returns to the previous screen.
 * Initialize must come first, since it sets the game, the sprite batch and the texture that Update
 * and Draw rely on.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CastleNinja.Screens
{
    class HelpScreen : IScreen
    {
        private CastleNinjaGame _game;
        private SpriteBatch _spriteBatch;

        private Texture2D _helpTexture;
        

        public void Initialize(CastleNinjaGame game)
        {
            _game = game;
            _spriteBatch = new SpriteBatch(_game.GraphicsDevice);

            _helpTexture = _game.Content.Load<Texture2D>("help");
        }

        public void ReInitialize(GameTime gameTime)
        {
        }

        public void Update(GameTime gameTime, GamePadState gp, KeyboardState kp)
        {
            // Each PlayerIndex is read directly, replacing the passed gp, so any pad can leave the
            // screen; keys are ignored.
            foreach(PlayerIndex index in Enum.GetValues(typeof(PlayerIndex)))
            {
                gp = GamePad.GetState(index);
                if (gp.IsButtonDown(Buttons.B) || gp.IsButtonDown(Buttons.Back))
                    _game.ScreenManager.ChangeToPreviousScreen();
            }
        }

        public void Draw(GraphicsDevice graphics, GameTime gameTime)
        {
            graphics.Clear(Color.Black);

            _spriteBatch.Begin();

            // The image is scaled to a fixed 1280x720 area rather than drawn at its own size.
            _spriteBatch.Draw(_helpTexture, new Rectangle(0, 0, 1280, 720), Color.White);

            _spriteBatch.End();
        }
    }
}
