/*
 * Loads its texture in LoadContent from the asset path given at construction. When a
 * FrameAnimation is set, Update advances it and Draw shows only the current frame's rectangle.
 * Drawing adds the pivot back to the world position, so rotating or scaling around PivotPoint
 * keeps the unrotated top-left where it was. Children are drawn after, on top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Timberman.XNAEngine.Animations;

namespace Timberman.XNAEngine
{
    /// <summary>
    /// A texture drawn with its top-left at the object's position, or one frame of it when a
    /// FrameAnimation is set. A sprite with no asset draws only its children.
    /// </summary>
    public class GameSprite : GameObject2D
    {
        private readonly string _assetFile;
        /// <summary>
        /// Null until LoadContent or SetTexure runs; while null, Width and Height are 0 and this
        /// sprite draws nothing of its own.
        /// </summary>
        private Texture2D _texture;

        public GameSprite(string assetFile)
        {
            _assetFile = assetFile;
        }

        public FrameAnimation FrameAnimation { get; set; }

        public SpriteEffects Effect { get; set; }

        /// <summary>
        /// The size of one animation frame when animated, else the whole texture: a 300-wide sheet
        /// of 3 columns reports Width 100.
        /// </summary>
        public float Width => _texture == null ? 0 : FrameAnimation?.GetFrame(_texture).Width ?? _texture.Width;

        public float Height => _texture == null ? 0 : FrameAnimation?.GetFrame(_texture).Height ?? _texture.Height;

        public void SetTexure(Texture2D texture)
        {
            _texture = texture;
        }

        public override void LoadContent(ContentManager contentManager, bool isLocal)
        {
            // A null or empty asset skips loading, which keeps the scene root bare; only then does
            // a texture given earlier through SetTexure survive.
            if (!string.IsNullOrEmpty(_assetFile))
                SetTexure(contentManager.Load<Texture2D>(_assetFile));
            base.LoadContent(contentManager, isLocal);
        }

        public override void Update(RenderContext renderContext)
        {
            FrameAnimation?.Update(renderContext);
            base.Update(renderContext);
        }

        public override void Draw(RenderContext renderContext)
        {
            if (_texture != null)
            {
                Rectangle? source = FrameAnimation?.GetFrame(_texture);
                // SpriteBatch places the origin at the given position, so adding PivotPoint
                // cancels the origin shift. Rotation uses only this node's LocalRotation,
                // converted to radians, while scale is the full WorldScale.
                renderContext.SpriteBatch.Draw(_texture, WorldPosition + PivotPoint, source, DrawColor,
                    MathHelper.ToRadians(LocalRotation), PivotPoint, WorldScale, Effect, 0);
            }
            base.Draw(renderContext);
        }
    }
}
