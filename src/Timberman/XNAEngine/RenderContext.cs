using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Timberman.XNAEngine
{
    /// <summary>
    /// What one frame hands to the scenes: its time, the layout and device sizes, the content and
    /// the touches, in device pixels.
    /// </summary>
    public class RenderContext
    {
        public GameTime GameTime { get; set; } = new GameTime();

        /// <summary>
        /// Elapsed time over one frame at 60 fps.
        /// </summary>
        public float FPSMod => (float)(GameTime.ElapsedGameTime.TotalSeconds * 60);

        public Vector2 ViewSize { get; set; }

        /// <summary>
        /// Back buffer size over ViewSize.
        /// </summary>
        public Vector2 DeviceScale { get; set; }

        public ContentManager GlobalContentManager { get; set; }

        public SpriteBatch SpriteBatch { get; set; }

        public List<TouchLocation> Touches { get; set; } = new List<TouchLocation>();

        public ContentManager GetContentManager(string rootDirectory)
        {
            return new RawContentManager(GlobalContentManager.ServiceProvider, rootDirectory);
        }
    }
}
