/*
 * Keeps one instance of each screen, initialised once against the game, and switches between them.
 * Each switch reinitialises the target screen with the game time of the last Update and remembers
 * the screen left, so one step back is possible.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace CastleNinja.Screens
{
    /// <summary>
    /// Holds one instance of each screen, initialised once, and the screen being shown.
    /// </summary>
    public class ScreenManager
    {
        public IScreen titleScreen = new TitleScreen();
        public IScreen levelStartScreen = new LevelStartScreen();
        public IScreen gameScreen = new GameScreen();
        public IScreen helpScreen = new HelpScreen();
        public IScreen creditsScreen = new CreditsScreen();
        public IScreen gameOverScreen = new GameOverScreen();

        /// <summary>
        /// Only one step back is kept. Going back records the screen just left, so repeated
        /// ChangeToPreviousScreen calls alternate between two screens.
        /// </summary>
        private IScreen _previousScreen;
        /// <summary>
        /// Starts as an empty GameTime, so the title shown from the constructor, before any Update,
        /// starts from zero time.
        /// </summary>
        private GameTime _gameTime = new GameTime();

        public IScreen CurrentScreen { get; private set; }

        public ScreenManager(CastleNinjaGame game)
        {
            foreach (IScreen screen in new[] { titleScreen, levelStartScreen, gameScreen, helpScreen, creditsScreen, gameOverScreen })
                screen.Initialize(game);

            ChangeScreen(titleScreen);
        }

        /// <summary>
        /// Shows the screen, which starts over from the current game time.
        /// </summary>
        public void ChangeScreen(IScreen screen)
        {
            _previousScreen = CurrentScreen;
            CurrentScreen = screen;
            screen.ReInitialize(_gameTime);
        }

        public void ChangeToPreviousScreen()
        {
            ChangeScreen(_previousScreen);
        }

        public void Update(GameTime gameTime, GamePadState gp, KeyboardState kp)
        {
            // Stored before the screen updates, so a ChangeScreen made during this frame's update
            // restarts the new screen from this frame's time.
            _gameTime = gameTime;
            CurrentScreen.Update(gameTime, gp, kp);
        }
    }
}
