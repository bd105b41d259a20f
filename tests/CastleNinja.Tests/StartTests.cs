/*
 * Drives the screens through the screen manager with keyboard states built in code, on the game
 * thread. It covers the title menu, help and back, the level card's timed hand-over to the board,
 * drawing a level's sky overlay and a missing title card, and level passwords. The password is
 * read from a swapped Console.In.
 */
using System;
using System.IO;
using System.Threading;
using CastleNinja.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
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
            // The key-free second frame makes the next Press a fresh key-down rather than a held
            // key. The 300 ms frames also move timed screens on by 600 ms a Press.
            screens.Update(GameThread.Frame(ref total, 300), new GamePadState(), new KeyboardState(keys));
            screens.Update(GameThread.Frame(ref total, 300), new GamePadState(), new KeyboardState());
        }

        /// <summary>
        /// Draws the screen into a 1280x720 target and returns the pixel at x, y.
        /// </summary>
        private static Color DrawnPixel(CastleNinjaGame game, IScreen screen, int x, int y)
        {
            // Drawing into a render target makes the pixel readable with GetData. The target is
            // reset to null before reading so the device draws to the back buffer again.
            using (RenderTarget2D target = new RenderTarget2D(game.GraphicsDevice, 1280, 720))
            {
                game.GraphicsDevice.SetRenderTarget(target);
                // A new GameTime has zero elapsed time, so drawing does not move any animation on.
                screen.Draw(game.GraphicsDevice, new GameTime());
                game.GraphicsDevice.SetRenderTarget(null);
                Color[] pixel = new Color[1];
                target.GetData(0, new Rectangle(x, y, 1, 1), pixel, 0, 1);
                return pixel[0];
            }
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
                // The empty Press is the wait named above. From entry 2, two Ups reach entry 0,
                // which starts the game.
                Press(screens, ref total);
                Press(screens, ref total, Keys.Up);
                Press(screens, ref total, Keys.Up);
                Press(screens, ref total, Keys.Enter);
                Assert.Same(screens.levelStartScreen, screens.CurrentScreen);

                // Four key-free Presses, 2.4 seconds, keep the card up, and the fifth, at 3
                // seconds, shows the board.
                for (int i = 0; i < 4; i++)
                    Press(screens, ref total);
                Assert.Same(screens.levelStartScreen, screens.CurrentScreen);
                Press(screens, ref total);
                Assert.Same(screens.gameScreen, screens.CurrentScreen);
                Assert.Equal(1, game.GameModel.CurrentLevelIndex);
                Assert.Equal(game.GameModel.CurrentLevel.StartLocation, game.GameModel.Ninja.Location);

                // The board and its HUD draw.
                game.RunOneFrame();

                // A level's sky overlay is drawn over its board.
                Color[] card = new Color[1];
                game.Content.Load<Texture2D>("levelcard").GetData(0, new Rectangle(0, 0, 1, 1), card, 0, 1);
                game.GameModel.CurrentLevel.SkyOverlayContentName = "levelcard";
                // ChangeScreen calls ReInitialize, so the board picks up the new overlay name.
                screens.ChangeScreen(screens.gameScreen);
                Assert.Equal(card[0], DrawnPixel(game, screens.gameScreen, 500, 300));

                // A level without a title card shows a black one.
                game.GameModel.CurrentLevel.TitleContentName = null;
                // Reinitialising the card after clearing TitleContentName makes it draw without a
                // title texture.
                screens.ChangeScreen(screens.levelStartScreen);
                Assert.Equal(Color.Black, DrawnPixel(game, screens.levelStartScreen, 500, 300));
            });
        }

        /// <summary>
        /// Confirms entry 1 and answers the console's question with the given line.
        /// </summary>
        private static void EnterPassword(ScreenManager screens, ref TimeSpan total, string line)
        {
            // Console.In is swapped so the background ReadLine gets the given line. The finally
            // restores it even if a Press throws.
            TextReader console = Console.In;
            Console.SetIn(new StringReader(line + "\n"));
            try
            {
                Press(screens, ref total, Keys.Enter);
                // The answer comes on another thread, so the loop sleeps 10 ms and sends key-free
                // frames until the title is left, up to 100 times. A wrong line never leaves the
                // title, so it runs the full cap.
                for (int i = 0; i < 100 && screens.CurrentScreen == screens.titleScreen; i++)
                {
                    Thread.Sleep(10);
                    Press(screens, ref total);
                }
            }
            finally
            {
                Console.SetIn(console);
            }
        }

        [Fact]
        public void ALevelsPasswordInAnyCaseOpensItAndAWrongOneDoesNot()
        {
            GameThread.Run(game =>
            {
                ScreenManager screens = game.ScreenManager;
                TimeSpan total = TimeSpan.FromSeconds(1);
                // One Down puts the menu on entry 1, which EnterPassword confirms.
                Press(screens, ref total, Keys.Down);

                EnterPassword(screens, ref total, "wrong");
                Assert.Same(screens.titleScreen, screens.CurrentScreen);
                Assert.Equal(1, game.GameModel.CurrentLevelIndex);

                // The test expects this line to open level 5 through the level card.
                EnterPassword(screens, ref total, "osel");
                Assert.Same(screens.levelStartScreen, screens.CurrentScreen);
                Assert.Equal(5, game.GameModel.CurrentLevelIndex);
            });
        }
    }
}
