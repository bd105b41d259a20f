/*
 * Shows the current level's title card for three seconds, then switches to the game screen.
 * ReInitialize must run on each entry, since it restarts the timer and loads the card named by
 * CurrentLevel.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CastleNinja.Screens
{
    class LevelStartScreen:IScreen
    {
        CastleNinjaGame _game;
        SpriteBatch _spriteBatch;

        SpriteFont _titleFont;
        SpriteFont _menuFont;

        Texture2D _titleTexture;

        TimeSpan _showTime;

        #region IScreen Members

        public void Initialize(CastleNinjaGame game)
        {
            _game = game;
            _titleFont = _game.Content.Load<SpriteFont>("Fonts\\TitleFont");
            _menuFont = _game.Content.Load<SpriteFont>("Fonts\\MenuFont");
            _spriteBatch = new SpriteBatch(_game.GraphicsDevice);
        }

        public void ReInitialize(GameTime gameTime)
        {
            // Without resetting this start time, a second visit would compare against an old time
            // and leave at once.
            _showTime = gameTime.TotalGameTime;

            // A null name clears any texture left from the previous level rather than showing it
            // again.
            if (_game.GameModel.CurrentLevel.TitleContentName != null)
                _titleTexture = _game.Content.Load<Texture2D>(_game.GameModel.CurrentLevel.TitleContentName);
            else
                _titleTexture = null;
        }

        /// <summary>
        /// The test is strictly greater than 3.0, so the change happens on the first update after
        /// three seconds have passed.
        /// </summary>
        public void Update(GameTime gameTime, GamePadState gp, KeyboardState kp)
        {
            // Show a level for 3 seconds
            if ((gameTime.TotalGameTime - _showTime).TotalSeconds > 3.0)
                _game.ScreenManager.ChangeScreen(_game.ScreenManager.gameScreen);
        }

        public void Draw(GraphicsDevice graphics, GameTime gameTime)
        {
            graphics.Clear(Color.Black);

            _spriteBatch.Begin();
            // Stretches the card over a fixed 1280x720 area regardless of the texture's own size;
            // a level without a card shows black.
            if (_titleTexture != null)
                _spriteBatch.Draw(_titleTexture, new Rectangle(0, 0, 1280, 720), Color.White);
            _spriteBatch.End();
        }

        #endregion
    }
}
