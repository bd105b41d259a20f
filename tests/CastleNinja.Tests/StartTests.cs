using System;
using CastleNinja.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CastleNinja.Tests
{
    public class StartTests
    {
        /// <summary>
        /// One frame with the keys held, then one with none, each 300 ms long.
        /// </summary>
        private static void Press(ScreenManager screens, ref TimeSpan total, params Keys[] keys)
        {
            screens.Update(GameThread.Frame(ref total, 300), new GamePadState(), new KeyboardState(keys));
            screens.Update(GameThread.Frame(ref total, 300), new GamePadState(), new KeyboardState());
        }

        [Fact]
        public void TitleMenuMovesAndStartsLevelOneThroughTheCard()
        {
            GameThread.Run(game =>
            {
                ScreenManager screens = game.ScreenManager;
                TimeSpan total = TimeSpan.FromSeconds(1);
                Assert.Same(screens.titleScreen, screens.CurrentScreen);

                // Down three times and Up once leave the shuriken on entry 2, help.
                Press(screens, ref total, Keys.Down);
                Press(screens, ref total, Keys.Down);
                Press(screens, ref total, Keys.Down);
                Press(screens, ref total, Keys.Up);
                Press(screens, ref total, Keys.Enter);
                Assert.Same(screens.helpScreen, screens.CurrentScreen);

                // Back on the title, its input waits out the press that brought it back.
                screens.ChangeToPreviousScreen();
                Press(screens, ref total);
                Press(screens, ref total, Keys.Up);
                Press(screens, ref total, Keys.Up);
                Press(screens, ref total, Keys.Enter);
                Assert.Same(screens.levelStartScreen, screens.CurrentScreen);

                for (int i = 0; i < 4; i++)
                    Press(screens, ref total);
                Assert.Same(screens.levelStartScreen, screens.CurrentScreen);
                Press(screens, ref total);
                Assert.Same(screens.gameScreen, screens.CurrentScreen);
                Assert.Equal(1, game.GameModel.CurrentLevelIndex);
                Assert.Equal(game.GameModel.CurrentLevel.StartLocation, game.GameModel.Ninja.Location);

                // The board and its HUD draw.
                game.RunOneFrame();
            });
        }
    }
}
