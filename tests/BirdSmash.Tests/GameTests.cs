using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;
namespace BirdSmash.Tests
{
    /// <summary>
    /// Runs each job of the game through real frames of Game1, with taps fed to the touch panel.
    /// </summary>
    public class GameTests
    {
        // MonoGame binds its graphics to the first thread that touches it, so every game runs on
        // this one.
        static readonly BlockingCollection<Action> gameThread = new BlockingCollection<Action>();

        static GameTests()
        {
            new Thread(() => { foreach (Action work in gameThread.GetConsumingEnumerable()) work(); }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Starts a real Game1 on the game thread, runs its first frame, then the test's body.
        /// </summary>
        static void withGame(Action<Game1> body)
        {
            ExceptionDispatchInfo failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                gameThread.Add(() =>
                {
                    try
                    {
                        using (Game1 game = new Game1())
                        {
                            game.RunOneFrame();
                            body(game);
                        }
                    }
                    catch (Exception e)
                    {
                        failure = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            failure?.Throw();
        }

        /// <summary>
        /// Reads one of Game1's private fields.
        /// </summary>
        static T get<T>(Game1 game, string field)
        {
            return (T)typeof(Game1).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
        }

        /// <summary>
        /// Hands one finger event to the touch panel and runs a frame.
        /// </summary>
        static void touch(Game1 game, TouchLocationState state, int x, int y)
        {
            TouchScreen.addEvent.Invoke(null, new object[] { 0, state, new Vector2(x, y) });
            game.RunOneFrame();
        }

        /// <summary>
        /// A press and a release at one point, then a frame with no finger down.
        /// </summary>
        static void tap(Game1 game, int x, int y)
        {
            touch(game, TouchLocationState.Pressed, x, y);
            touch(game, TouchLocationState.Released, x, y);
            game.RunOneFrame();
        }

        /// <summary>
        /// Runs frames until the condition holds, for at most ten seconds of game time.
        /// </summary>
        static void runUntil(Game1 game, Func<bool> condition)
        {
            for (int frame = 0; frame < 300 && !condition(); frame++)
                game.RunOneFrame();
        }

        /// <summary>
        /// Runs a number of frames.
        /// </summary>
        static void runFrames(Game1 game, int count)
        {
            for (int frame = 0; frame < count; frame++)
                game.RunOneFrame();
        }

        /// <summary>
        /// Taps the middle of a rectangle, such as a bird.
        /// </summary>
        static void tapCentre(Game1 game, Rectangle target)
        {
            tap(game, target.Center.X, target.Center.Y);
        }

        [Fact]
        public void StartLoadsContentAndPlacesBirdsAtTheBottom()
        {
            withGame(game =>
            {
                foreach (string texture in new[] { "play", "pause", "reset", "score", "quit", "divider", "lose", "one", "two", "three", "back1", "grass", "birdL", "birdR", "crossTex" })
                    Assert.NotNull(get<Texture2D>(game, texture));
                Assert.NotNull(get<SpriteFont>(game, "font"));
                Assert.Equal(0, get<int>(game, "totScore"));
                Assert.Equal(0, get<int>(game, "miss"));
                Assert.False(get<bool>(game, "playmode"));
                Rectangle left = get<Rectangle>(game, "birdLPosition");
                Rectangle right = get<Rectangle>(game, "birdRPosition");
                Assert.Equal(420, left.Top);
                Assert.Equal(420, right.Top);
                // The playfield runs from 180 to the 60-px margin at 740; its middle is 460.
                Assert.InRange(left.X, 180, 459);
                Assert.InRange(right.X, 460, 680);
            });
        }

        [Fact]
        public void PlayLaunchesTheBirdsAndPauseHoldsThem()
        {
            withGame(game =>
            {
                tap(game, 90, 30);
                runFrames(game, 5);
                Rectangle left = get<Rectangle>(game, "birdLPosition");
                Assert.True(left.Top < 420);
                Assert.True(get<Rectangle>(game, "birdRPosition").Top < 420);

                tap(game, 90, 90);
                left = get<Rectangle>(game, "birdLPosition");
                runFrames(game, 5);
                Assert.Equal(left, get<Rectangle>(game, "birdLPosition"));
            });
        }

        [Fact]
        public void ShootingABirdScoresAndRelaunchesIt()
        {
            withGame(game =>
            {
                tap(game, 90, 30);
                runFrames(game, 10);
                Rectangle right = get<Rectangle>(game, "birdRPosition");
                tapCentre(game, right);
                Assert.Equal(1, get<int>(game, "totScore"));
                Assert.True(get<Rectangle>(game, "birdRPosition").Top > right.Top);
                Assert.True(get<Rectangle>(game, "birdLPosition").Top < 420);

                // A bird frozen by Pause scores nothing.
                tap(game, 90, 90);
                tapCentre(game, get<Rectangle>(game, "birdLPosition"));
                Assert.Equal(1, get<int>(game, "totScore"));
            });
        }

        [Fact]
        public void BirdsFallingBackAreMissesAndThreeEndTheGame()
        {
            withGame(game =>
            {
                tap(game, 90, 30);
                runFrames(game, 10);
                // The right bird is shot and relaunched, so the left one falls back first.
                tapCentre(game, get<Rectangle>(game, "birdRPosition"));
                runUntil(game, () => get<int>(game, "miss") > 0);
                Assert.Equal(1, get<int>(game, "miss"));
                Assert.Equal(420, get<Rectangle>(game, "birdLPosition").Top);
                Assert.False(get<bool>(game, "gameend"));
                runUntil(game, () => get<int>(game, "miss") > 1);
                Assert.Equal(420, get<Rectangle>(game, "birdRPosition").Top);

                runUntil(game, () => get<int>(game, "miss") >= 3);
                Assert.Equal(3, get<int>(game, "miss"));
                Assert.True(get<bool>(game, "gameend"));
                // The birds are hidden once the game has ended, and score nothing.
                tapCentre(game, get<Rectangle>(game, "birdLPosition"));
                Assert.Equal(1, get<int>(game, "totScore"));
            });
        }

        [Fact]
        public void ResetStartsAgain()
        {
            withGame(game =>
            {
                tap(game, 90, 30);
                tapCentre(game, get<Rectangle>(game, "birdLPosition"));
                runUntil(game, () => get<int>(game, "miss") > 0);
                Assert.Equal(1, get<int>(game, "totScore"));

                tap(game, 90, 150);
                Assert.Equal(0, get<int>(game, "totScore"));
                Assert.Equal(0, get<int>(game, "miss"));
                Assert.False(get<bool>(game, "playmode"));
                Assert.Equal(420, get<Rectangle>(game, "birdLPosition").Top);
                Assert.Equal(420, get<Rectangle>(game, "birdRPosition").Top);
            });
        }

        [Fact]
        public void QuitExitsTheGame()
        {
            withGame(game =>
            {
                bool exiting = false;
                game.Exiting += (sender, args) => exiting = true;
                tap(game, 90, 450);
                Assert.True(exiting);
            });
        }

        [Fact]
        public void DragMovesTheCrosshair()
        {
            withGame(game =>
            {
                touch(game, TouchLocationState.Pressed, 400, 100);
                touch(game, TouchLocationState.Moved, 500, 200);
                Assert.Equal(new Vector2(500, 200), get<Vector2>(game, "crossPos"));
            });
        }

        [Fact]
        public void HeldFingerScoresOnceAndEmptyTapsChangeNothing()
        {
            withGame(game =>
            {
                Rectangle left = get<Rectangle>(game, "birdLPosition");
                Rectangle right = get<Rectangle>(game, "birdRPosition");
                tap(game, 600, 100);
                Assert.Equal(0, get<int>(game, "totScore"));
                Assert.False(get<bool>(game, "playmode"));
                Assert.Equal(left, get<Rectangle>(game, "birdLPosition"));
                Assert.Equal(right, get<Rectangle>(game, "birdRPosition"));

                tap(game, 90, 30);
                right = get<Rectangle>(game, "birdRPosition");
                // The finger stays on the right bird's spot while the bird is put back under it.
                touch(game, TouchLocationState.Pressed, right.Center.X, right.Center.Y);
                typeof(Game1).GetField("birdRPosition", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, right);
                runFrames(game, 3);
                Assert.Equal(1, get<int>(game, "totScore"));
            });
        }
    }
}
