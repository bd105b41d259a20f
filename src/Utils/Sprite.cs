using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CastleNinja.Utils
{
    /// <summary>
    /// One row of a sprite sheet played as a looping animation.
    /// </summary>
    public class AnimatedTexture
    {
        private double _elapsedSeconds;
        private int _frameCount;
        private int _framesPerSecond;

        public int Row { get; private set; }
        public int CurrentFrame { get; private set; }

        /// <summary>
        /// Raised each time the animation loops back to its first frame.
        /// </summary>
        public event Action AnimationRestarting;

        public AnimatedTexture(int row, int frameCount, int framesPerSecond)
        {
            Row = row;
            _frameCount = frameCount;
            _framesPerSecond = framesPerSecond;
        }

        public void Reset()
        {
            CurrentFrame = 0;
            _elapsedSeconds = 0d;
        }

        /// <summary>
        /// Steps at most one frame per call; 0 frames per second holds the first frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (_framesPerSecond == 0)
                return;

            _elapsedSeconds += gameTime.ElapsedGameTime.TotalSeconds;
            if (_elapsedSeconds < 1d / _framesPerSecond)
                return;

            _elapsedSeconds -= 1d / _framesPerSecond;
            CurrentFrame++;
            if (CurrentFrame >= _frameCount)
            {
                CurrentFrame = 0;
                if (AnimationRestarting != null)
                    AnimationRestarting();
            }
        }
    }

    /// <summary>
    /// A sprite sheet with one animation a row, in the order of their names, and frames of a
    /// fixed size left to right.
    /// </summary>
    public class Sprite
    {
        private Texture2D _texture;
        private int _frameWidth;
        private int _frameHeight;
        private string _currentAnimation;

        public Dictionary<string, AnimatedTexture> AnimatedTextures { get; private set; }

        /// <summary>
        /// Switching to another animation starts it from its first frame.
        /// </summary>
        public string CurrentAnimation
        {
            get { return _currentAnimation; }
            set
            {
                if (value != _currentAnimation)
                    AnimatedTextures[value].Reset();
                _currentAnimation = value;
            }
        }

        public Sprite(Texture2D texture, int frameWidth, int frameHeight, string[] animationNames, int[] frameCounts, int[] framesPerSecond)
        {
            _texture = texture;
            _frameWidth = frameWidth;
            _frameHeight = frameHeight;

            AnimatedTextures = new Dictionary<string, AnimatedTexture>();
            for (int i = 0; i < animationNames.Length; i++)
                AnimatedTextures[animationNames[i]] = new AnimatedTexture(i, frameCounts[i], framesPerSecond[i]);

            _currentAnimation = animationNames[0];
        }

        public void Update(GameTime gameTime)
        {
            AnimatedTextures[CurrentAnimation].Update(gameTime);
        }

        public void Draw(SpriteBatch spriteBatch, int x, int y, double xScale, double yScale)
        {
            AnimatedTexture animation = AnimatedTextures[CurrentAnimation];
            Rectangle source = new Rectangle(animation.CurrentFrame * _frameWidth, animation.Row * _frameHeight, _frameWidth, _frameHeight);
            Rectangle destination = new Rectangle(x, y, (int)Math.Round(_frameWidth * xScale), (int)Math.Round(_frameHeight * yScale));

            spriteBatch.Draw(_texture, destination, source, Color.White);
        }
    }
}
