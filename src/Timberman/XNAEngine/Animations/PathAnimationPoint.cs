using Microsoft.Xna.Framework;

namespace Timberman.XNAEngine.Animations
{
    /// <summary>
    /// A local position, scale and rotation (degrees) reached Duration ms after the point before.
    /// </summary>
    public class PathAnimationPoint
    {
        public PathAnimationPoint(Vector2 position, Vector2 scale, float rotation, float duration)
        {
            Position = position;
            Scale = scale;
            Rotation = rotation;
            Duration = duration;
        }

        public Vector2 Position { get; }

        public Vector2 Scale { get; }

        public float Rotation { get; }

        public float Duration { get; }
    }
}
