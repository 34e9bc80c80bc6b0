/*
 * Bootstraps the game loop. The constructor asks for a 480 x 800 back buffer and swaps in
 * RawContentManager. Initialize fills the shared RenderContext and hands it to SceneManager before
 * settings and scenes are loaded, and LoadContent loads every scene before the Menu becomes
 * active. Each Update first checks the back input, then stores the frame's time and touches in the
 * RenderContext for the active scene to read. Draw wraps the active scene in one SpriteBatch pass
 * scaled by DeviceScale, so scenes draw in layout units.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Timberman.Scenes;
using Timberman.XNAEngine;

namespace Timberman
{
    /// <summary>
    /// Opens the 480 x 800 window over the 768 x 1280 layout, registers the scenes of
    /// Data/Scenes.xml, starts on the Menu and hands each frame to the active scene. Back
    /// (Escape on the desktop) goes back a scene, or ends the game where there is none.
    /// </summary>
    public class Game1 : Game
    {
        /// <summary>
        /// The one context every scene receives; each Update overwrites its GameTime and Touches,
        /// so they describe only the current frame.
        /// </summary>
        private readonly RenderContext _renderContext = new RenderContext();
        /// <summary>
        /// Back state of the previous frame, so a held button or key navigates only once, on the
        /// frame it goes down.
        /// </summary>
        private bool _wasBackDown;
        /// <summary>
        /// Left-button state of the previous frame, used by ReadTouches to tell Pressed from Moved
        /// and to emit a single Released.
        /// </summary>
        private bool _wasMouseDown;

        public Game1()
        {
            // The instance is not stored: its constructor registers it with the game, which is
            // enough for the device to be created at this size.
            new GraphicsDeviceManager(this)
            {
                PreferredBackBufferWidth = 480,
                PreferredBackBufferHeight = 800
            };
            // RawContentManager reads plain .png, .wav, .ogg and .ttf files, caching each path
            // once.
            Content = new RawContentManager(Services, "Content");
            IsMouseVisible = true;
        }

        protected override void Initialize()
        {
            _renderContext.ViewSize = new Vector2(768, 1280);
            // DeviceScale maps layout units to back buffer pixels: 480 / 768 = 0.625 and 800 /
            // 1280 = 0.625, so both axes shrink alike here.
            _renderContext.DeviceScale = new Vector2(GraphicsDevice.PresentationParameters.BackBufferWidth,
                GraphicsDevice.PresentationParameters.BackBufferHeight) / _renderContext.ViewSize;
            _renderContext.GlobalContentManager = Content;
            _renderContext.SpriteBatch = new SpriteBatch(GraphicsDevice);
            // Set before anything loads, because providers such as FontsProvider reach the content
            // manager through SceneManager.RenderContext.
            SceneManager.RenderContext = _renderContext;

            Settings.ApplySettings();
            SceneLoader.LoadScenes();
            // Each scene builds its object tree from SceneData here, before any content is loaded
            // into it.
            foreach (var scene in SceneManager.GameScenes)
                scene.Initialize();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            foreach (var scene in SceneManager.GameScenes)
                scene.LoadContent(Content);
            // No scene is active yet, so nothing is pushed onto the history and Back on the Menu
            // ends the game.
            SceneManager.SetActiveScene("Menu", SceneTranslationModes.None, 0);
        }

        protected override void Update(GameTime gameTime)
        {
            var backDown = GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape);
            // NavigateBack runs only on the frame the input goes down; when the history is empty
            // it returns false and the game exits.
            if (backDown && !_wasBackDown && !SceneManager.NavigateBack())
                Exit();
            _wasBackDown = backDown;

            _renderContext.GameTime = gameTime;
            // Touches are replaced each frame, never accumulated.
            _renderContext.Touches = ReadTouches();
            SceneManager.Update(_renderContext);
            base.Update(gameTime);
        }

        /// <summary>
        /// The touch panel's touches; where there are none, the left mouse button as one touch.
        /// </summary>
        private List<TouchLocation> ReadTouches()
        {
            var touches = TouchPanel.GetState().ToList();
            // A real touch wins; the mouse is then not read, and _wasMouseDown keeps its last
            // value.
            if (touches.Count > 0)
                return touches;
            var mouse = Mouse.GetState();
            var mouseDown = mouse.LeftButton == ButtonState.Pressed;
            // Down after up gives Pressed, down twice gives Moved, up after down gives Released,
            // and up twice gives Invalid, which adds no touch.
            var state = mouseDown ? (_wasMouseDown ? TouchLocationState.Moved : TouchLocationState.Pressed)
                : (_wasMouseDown ? TouchLocationState.Released : TouchLocationState.Invalid);
            _wasMouseDown = mouseDown;
            if (state != TouchLocationState.Invalid)
                touches.Add(new TouchLocation(0, state, new Vector2(mouse.X, mouse.Y)));
            return touches;
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            // The scale matrix lets every scene draw in 768 x 1280 layout units.
            _renderContext.SpriteBatch.Begin(transformMatrix: Matrix.CreateScale(_renderContext.DeviceScale.X, _renderContext.DeviceScale.Y, 1));
            SceneManager.Draw(_renderContext);
            _renderContext.SpriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
