using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Android.OS;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Timberman.Models.Objects;
using Timberman.Scenes;
using Timberman.XNAEngine;
using TimbermanAndroid;
using Xunit;

namespace Timberman.Tests
{
    /// <summary>
    /// Launches Activity1 once, as Program does, on a thread of its own, and closes the game's
    /// window as soon as the Menu is up. The activity is not finished: the tests drive its scenes on
    /// that same thread, one 60 fps frame at a time, with taps handed in through RenderContext's
    /// touches.
    /// </summary>
    public class GameFixture
    {
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        public GameFixture()
        {
            SettingsFolder = Directory.CreateTempSubdirectory().FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SettingsFolder);
            new Thread(() =>
            {
                new Thread(CloseWindowOnceStarted) { IsBackground = true }.Start();
                new Activity1().Launch(new Bundle());
                foreach (var action in _work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true }.Start();
            Run(() => StartedOn = SceneManager.ActiveScene);
        }

        public string SettingsFolder { get; }

        public GameScene StartedOn { get; private set; }

        [DllImport("libSDL2-2.0.so.0")]
        private static extern int SDL_PushEvent(byte[] sdlEvent);

        private static void CloseWindowOnceStarted()
        {
            while (SceneManager.ActiveScene == null)
                Thread.Sleep(20);
            var quit = new byte[56];
            quit[1] = 1; // SDL_QUIT, 0x100
            while (SDL_PushEvent(quit) != 1)
                Thread.Sleep(20);
        }

        public void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
        }

        public static string Output(Action action)
        {
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static void Frames(int count)
        {
            var renderContext = SceneManager.RenderContext;
            for (int i = 0; i < count; i++)
            {
                renderContext.GameTime = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));
                SceneManager.Update(renderContext);
            }
        }

        /// <summary>
        /// Presses and releases at a point of the 768 x 1280 layout.
        /// </summary>
        public static void Tap(Vector2 point)
        {
            var renderContext = SceneManager.RenderContext;
            foreach (var state in new[] { TouchLocationState.Pressed, TouchLocationState.Released })
            {
                renderContext.Touches = new List<TouchLocation> { new TouchLocation(1, state, point * renderContext.DeviceScale) };
                Frames(1);
            }
            renderContext.Touches = new List<TouchLocation>();
        }

        public static void Click(string action)
        {
            var button = SceneManager.ActiveScene.GetButton(action);
            Tap(button.WorldPosition + new Vector2(button.Width, button.Height) / 2);
        }

        public static void ToMenu()
        {
            while (SceneManager.NavigateBack())
            {
            }
        }

        /// <summary>
        /// Opens the level from the Menu and starts a round.
        /// </summary>
        public static GameLevelScene Play()
        {
            ToMenu();
            Click("Play");
            var level = (GameLevelScene)SceneManager.ActiveScene;
            StartRound(level);
            return level;
        }

        /// <summary>
        /// Lets the stack fill, then starts the round with a tap on the safe side.
        /// </summary>
        public static void StartRound(GameLevelScene level)
        {
            Frames(1);
            Chop(SafeSide(level));
        }

        /// <summary>
        /// Taps the half that puts the man on that side, then lets the stack settle.
        /// </summary>
        public static void Chop(TreeSide manSide)
        {
            Tap(new Vector2(manSide == TreeSide.left ? 100 : 668, 1000));
            Frames(10);
        }

        /// <summary>
        /// The side away from the branch that drops to the bottom with the next chop.
        /// </summary>
        public static TreeSide SafeSide(BaseScene scene)
        {
            return scene.Trees[1].Side == TreeSide.left ? TreeSide.right : TreeSide.left;
        }

        public static void DieOfTime(GameLevelScene level)
        {
            Frames(500);
            Assert.Equal(GameMode.GameOver, level.Mode);
            Frames(40);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
