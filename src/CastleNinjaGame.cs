using CastleNinja.GameModel;
using CastleNinja.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace CastleNinja
{
    /// <summary>
    /// The game: a 1280x720 window that hands input to the current screen and draws it.
    /// </summary>
    public class CastleNinjaGame : Game
    {
        /// <summary>
        /// The game's content manager, for the model and objects that have no game reference.
        /// </summary>
        public static ContentManager ContentManager;

        /// <summary>
        /// The player who confirmed the title menu; only that pad drives the game.
        /// </summary>
        public static PlayerIndex CurrentPlayerIndex = PlayerIndex.One;

        private GraphicsDeviceManager _graphics;

        public ScreenManager ScreenManager { get; private set; }
        public CastleNinjaGameModel GameModel { get; private set; }

        public CastleNinjaGame()
        {
            _graphics = new GraphicsDeviceManager(this);
            _graphics.PreferredBackBufferWidth = 1280;
            _graphics.PreferredBackBufferHeight = 720;

            Content.RootDirectory = "Content";
            ContentManager = Content;
        }

        protected override void LoadContent()
        {
            InitializeGameModel();
            ScreenManager = new ScreenManager(this);
        }

        /// <summary>
        /// Starts a fresh game: level 1 with full lives. A new level or a restart shows the level
        /// card; game over and a won game start afresh.
        /// </summary>
        public void InitializeGameModel()
        {
            GameModel = new CastleNinjaGameModel();
            GameModel.NextLevel += () => ScreenManager.ChangeScreen(ScreenManager.levelStartScreen);
            GameModel.RestartLevel += () => ScreenManager.ChangeScreen(ScreenManager.levelStartScreen);
            GameModel.GameOver += () =>
            {
                InitializeGameModel();
                ScreenManager.ChangeScreen(ScreenManager.gameOverScreen);
            };
            GameModel.GameWon += () =>
            {
                InitializeGameModel();
                ScreenManager.ChangeScreen(ScreenManager.titleScreen);
            };
        }

        protected override void Update(GameTime gameTime)
        {
            ScreenManager.Update(gameTime, GamePad.GetState(CurrentPlayerIndex), Keyboard.GetState());
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            ScreenManager.CurrentScreen.Draw(GraphicsDevice, gameTime);
            base.Draw(gameTime);
        }
    }
}
