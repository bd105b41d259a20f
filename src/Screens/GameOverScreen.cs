/*
 * Shows one of six game-over images, picked at random, for three seconds and then switches to the
 * title screen. Initialize loads the images and the sprite batch. ReInitialize records the start
 * time and picks the image, so it must run each time the screen is shown. Otherwise the three
 * seconds are measured from a stale or zero start.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace CastleNinja.Screens
{
    class GameOverScreen : IScreen
    {
        private CastleNinjaGame _game;
        private SpriteBatch _spriteBatch;
        private Texture2D[] _gameOverTextures = new Texture2D[6];
        private TimeSpan _showTime;

        private Random _rand;
        private int _textureIndex;

        public void Initialize(CastleNinjaGame game)
        {
            _game = game;
            for (int i = 0; i < _gameOverTextures.Length; ++i)
                _gameOverTextures[i] = _game.Content.Load<Texture2D>("gameover" + (i+1));
            _rand = new Random();
            _spriteBatch = new SpriteBatch(_game.GraphicsDevice);
        }

        public void ReInitialize(GameTime gameTime)
        {
            _showTime = gameTime.TotalGameTime;
            // Next(6) returns 0 to 5, so the index always falls inside the array.
            _textureIndex = _rand.Next(_gameOverTextures.Length);
        }

        public void Update(GameTime gameTime, GamePadState gp, KeyboardState kp)
        {
            if ((gameTime.TotalGameTime - _showTime).TotalSeconds > 3)
                _game.ScreenManager.ChangeScreen(_game.ScreenManager.titleScreen);
        }

        public void Draw(GraphicsDevice graphics, GameTime gameTime)
        {
            graphics.Clear(Color.Black);
            _spriteBatch.Begin();
            _spriteBatch.Draw(_gameOverTextures[_textureIndex], Vector2.Zero, Color.White);
            _spriteBatch.End();
        }

    }
}
