/*
 * Plays the game model frame by frame on the game thread, with a clock carried across frames. It
 * checks walking, pushing, diamonds and the level change, the win, cannon deaths and lives, cannon
 * rotation, and each level file's diamond count. The game's own handlers stay attached to the
 * model, so the tests can watch the current screen and see when the game builds a new model.
 */
using System;
using System.Linq;
using CastleNinja.GameModel;
using CastleNinja.GameModel.GameObjects;
using Microsoft.Xna.Framework;
using CastleNinja.Utils;
using Xunit;

namespace CastleNinja.Tests
{
    /// <summary>
    /// The model as CastleNinjaGame makes and joins it, on the shipped level files.
    /// </summary>
    public class GameplayTests
    {
        /// <summary>
        /// The running game time; xUnit makes a new class instance for each test, so every test
        /// starts it at zero.
        /// </summary>
        private TimeSpan _total;

        /// <summary>
        /// One frame of ms milliseconds, 30 by default, with the given held direction and rotation
        /// buttons.
        /// </summary>
        private void Update(CastleNinjaGameModel model, Direction direction = Direction.None, double ms = 30, bool rotLeft = false, bool rotRight = false)
        {
            model.Update(GameThread.Frame(ref _total, ms), direction, rotLeft, rotRight);
        }

        /// <summary>
        /// Holds the direction for one frame, then lets the step finish.
        /// </summary>
        private void Step(CastleNinjaGameModel model, Direction direction)
        {
            Update(model, direction);
            // Stops once the ninja stands on a whole tile, so a blocked step ends after its first
            // frame. The cap of 20 frames ends the loop if that never happens.
            for (int i = 0; i < 20 && !model.Ninja.Location.IsWhole(); i++)
                Update(model);
        }

        private static Vector2 BrickAt(CastleNinjaGameModel model, int index)
        {
            // The index counts BrickObjects in GameObjects order, so the same index must name the
            // same brick after it has moved.
            return model.CurrentLevel.GameObjects.OfType<BrickObject>().ElementAt(index).Location;
        }

        [Fact]
        public void WalkStepsOneTileAndWallAndWaterStopIt()
        {
            GameThread.Run(game =>
            {
                CastleNinjaGameModel model = game.GameModel;
                Step(model, Direction.Up);
                Assert.Equal(new Vector2(1, 6), model.Ninja.Location);
                // Down from (1, 6) is blocked and Right is not, so only the third step changes the
                // location.
                Step(model, Direction.Down);
                Assert.Equal(new Vector2(1, 6), model.Ninja.Location);
                Step(model, Direction.Right);
                Assert.Equal(new Vector2(2, 6), model.Ninja.Location);
            });
        }

        [Fact]
        public void PushMovesABrickUnlessAWallOrAnObjectIsBehindIt()
        {
            GameThread.Run(game =>
            {
                CastleNinjaGameModel model = game.GameModel;
                // The second Right walks into the first brick's tile and pushes the brick one tile
                // ahead of the ninja.
                Step(model, Direction.Right);
                Step(model, Direction.Right);
                Assert.Equal(new Vector2(4, 6), BrickAt(model, 0));
                Assert.Equal(new Vector2(3, 6), model.Ninja.Location);

                // A wall behind the brick.
                Step(model, Direction.Right);
                Assert.Equal(new Vector2(4, 6), BrickAt(model, 0));
                Assert.Equal(new Vector2(3, 6), model.Ninja.Location);

                // A diamond behind the brick.
                Step(model, Direction.Down);
                Assert.Equal(new Vector2(3, 7), BrickAt(model, 1));
                Assert.Equal(new Vector2(3, 6), model.Ninja.Location);
            });
        }

        [Fact]
        public void TheLastDiamondEndsTheLevelAndLevelTwentyWinsTheGame()
        {
            GameThread.Run(game =>
            {
                CastleNinjaGameModel model = game.GameModel;
                // Collecting one diamond leaves exactly one more, and the level goes on.
                Step(model, Direction.Left);
                Assert.Single(model.CurrentLevel.GameObjects.OfType<DiamondObject>());
                Assert.False(model.LevelOver);

                // This path collects the last diamond and sets LevelOver.
                foreach (Direction d in new[] { Direction.Down, Direction.Down, Direction.Right, Direction.Right, Direction.Right })
                    Step(model, d);
                Assert.True(model.LevelOver);

                // The level change comes between 6.9 and 7.1 seconds after the last diamond.
                // NextLevel then raises the game's handler, which shows the level card.
                Update(model, ms: 6900);
                Assert.Equal(1, model.CurrentLevelIndex);
                Update(model, ms: 200);
                Assert.Equal(2, model.CurrentLevelIndex);
                Assert.False(model.LevelOver);
                Assert.Same(game.ScreenManager.levelStartScreen, game.ScreenManager.CurrentScreen);

                // Setting the index moves play to level 20. After its delay, GameWon makes the
                // game build a new model at level 1 and show the title, so the local model is the
                // old one.
                model.CurrentLevelIndex = 20;
                Step(model, Direction.Right);
                Step(model, Direction.Right);
                Update(model, ms: 7100);
                Assert.NotSame(model, game.GameModel);
                Assert.Equal(1, game.GameModel.CurrentLevelIndex);
                Assert.Same(game.ScreenManager.titleScreen, game.ScreenManager.CurrentScreen);
            });
        }

        [Fact]
        public void CrossingACannonsLineCostsALifeAndTheThirdDeathEndsTheGame()
        {
            GameThread.Run(game =>
            {
                CastleNinjaGameModel model = game.GameModel;
                // On level 2, one Right step from the start brings the ninja into a cannon's line.
                model.CurrentLevelIndex = 2;

                // life is the number of lives expected after each death: 2, then 1, then 0.
                for (int life = 2; life >= 0; life--)
                {
                    Update(model, Direction.Right);
                    // Allows up to 100 frames of 30 ms for a ball to reach the ninja.
                    for (int i = 0; i < 100 && !model.Dead; i++)
                        Update(model);
                    Assert.True(model.Dead);
                    Assert.Equal(life, model.Lives);

                    // The ninja stays dead for between 2.9 and 3.1 seconds, then stands again at
                    // (1, 6) for the next round.
                    Update(model, ms: 2900);
                    Assert.True(model.Dead);
                    Update(model, ms: 200);
                    Assert.False(model.Dead);
                    Assert.Equal(new Vector2(1, 6), model.Ninja.Location);
                }

                // The third death raised GameOver. The game then built a fresh model with 3 lives
                // and showed the game-over screen.
                Assert.NotSame(model, game.GameModel);
                Assert.Equal(3, game.GameModel.Lives);
                Assert.Same(game.ScreenManager.gameOverScreen, game.ScreenManager.CurrentScreen);
            });
        }

        [Fact]
        public void EachRotationTurnsTheFacedCannonOneStepWhileRotationsLast()
        {
            GameThread.Run(game =>
            {
                CastleNinjaGameModel model = game.GameModel;
                model.CurrentLevelIndex = 2;
                // The cannon directly below (1, 6), which the ninja faces after the blocked Down
                // step.
                CannonObject cannon = model.CurrentLevel.GameObjects.OfType<CannonObject>().Single(c => c.Location == new Vector2(1, 7));

                // Facing the cannon below; it blocks the step.
                Step(model, Direction.Down);
                Assert.Equal(new Vector2(1, 6), model.Ninja.Location);

                // rotLeft takes Up to Left, and rotRight takes Left back to Up, so the two buttons
                // turn the cannon opposite ways.
                Update(model, rotLeft: true);
                Assert.Equal(Direction.Up, cannon.Direction);
                Update(model, rotLeft: true);
                Assert.Equal(Direction.Left, cannon.Direction);
                Update(model, rotRight: true);
                Assert.Equal(Direction.Up, cannon.Direction);
                Assert.Equal(0, model.CurrentLevel.CannonRotations);

                // With CannonRotations at 0, this press leaves the cannon facing Up.
                Update(model, rotRight: true);
                Assert.Equal(Direction.Up, cannon.Direction);
            });
        }

        [Fact]
        public void EachLevelFileLoadsWithAsManyDiamondsAsItsGemCount()
        {
            GameThread.Run(game =>
            {
                // Loads each level from 1 to MaxLevel straight from the level list, without the
                // model, and requires at least one diamond in each.
                for (int i = 1; i <= CastleNinjaLevels.MaxLevel; i++)
                {
                    Level level = CastleNinjaLevels.GetLevel(i);
                    Assert.True(level.InitialGemCount > 0);
                    Assert.Equal(level.InitialGemCount, level.GameObjects.OfType<DiamondObject>().Count());
                }
            });
        }
    }
}
