using Microsoft.Xna.Framework;

namespace Timberman.XNAEngine.Collision
{
    public static class HitTester
    {
        /// <summary>
        /// Whether a point of the layout lies on the sprite's unrotated bounds.
        /// </summary>
        public static bool Contains(GameSprite sprite, Vector2 point)
        {
            var topLeft = sprite.WorldPosition;
            var bottomRight = topLeft + new Vector2(sprite.Width, sprite.Height) * sprite.WorldScale;
            return point.X >= topLeft.X && point.Y >= topLeft.Y && point.X < bottomRight.X && point.Y < bottomRight.Y;
        }
    }
}
