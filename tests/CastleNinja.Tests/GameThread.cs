using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CastleNinja.Tests
{
    /// <summary>
    /// MonoGame ties OpenGL to the thread that made the first game, so every test's game work
    /// runs here, on one thread, against a game started as Program starts it.
    /// </summary>
    public static class GameThread
    {
        private static readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        static GameThread()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action action in _work.GetConsumingEnumerable())
                    action();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Runs the test body on the game thread with a new game that has run one frame.
        /// </summary>
        public static void Run(Action<CastleNinjaGame> body)
        {
            Exception failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try
                    {
                        using (CastleNinjaGame game = new CastleNinjaGame())
                        {
                            game.RunOneFrame();
                            body(game);
                        }
                    }
                    catch (Exception e)
                    {
                        failure = e;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>
        /// A frame's time, the given milliseconds after the previous one.
        /// </summary>
        public static GameTime Frame(ref TimeSpan total, double elapsedMs)
        {
            TimeSpan elapsed = TimeSpan.FromMilliseconds(elapsedMs);
            total += elapsed;
            return new GameTime(total, elapsed);
        }
    }
}
