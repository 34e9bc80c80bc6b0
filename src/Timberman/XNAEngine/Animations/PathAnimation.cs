/*
 * Treats each point after the first as a segment that takes its own Duration; the first point's
 * Duration is never read. Each Update walks the segments with the total elapsed time to find the
 * one in progress and interpolates the target's position, scale and rotation within it. Past the
 * last segment the target snaps to the final point, playback stops and Completed is raised once.
 * PlayAnimation restarts from zero.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Timberman.XNAEngine.Animations
{
    /// <summary>
    /// Moves an object's local position, scale and rotation from point to point; Completed is
    /// raised when the last point is reached.
    /// </summary>
    public class PathAnimation
    {
        private readonly List<PathAnimationPoint> _points;
        private float _elapsed;
        private bool _isPlaying;

        public PathAnimation(List<PathAnimationPoint> points)
        {
            _points = points;
        }

        public event Action Completed;

        public void PlayAnimation()
        {
            _elapsed = 0;
            _isPlaying = true;
        }

        public void Update(GameObject2D target, RenderContext renderContext)
        {
            if (!_isPlaying)
                return;
            _elapsed += (float)renderContext.GameTime.ElapsedGameTime.TotalMilliseconds;
            // Elapsed time is the total since PlayAnimation and is used up segment by segment.
            // With durations 100 and 200 and 150 ms elapsed, the first segment is passed and the
            // second is at 50 / 200 = 0.25.
            var time = _elapsed;
            for (int i = 1; i < _points.Count; i++)
            {
                var from = _points[i - 1];
                var to = _points[i];
                // A Duration of zero is never greater than the remaining time, so that segment is
                // skipped without dividing by it.
                if (time < to.Duration)
                {
                    var amount = time / to.Duration;
                    target.Translate(Vector2.Lerp(from.Position, to.Position, amount));
                    target.LocalScale = Vector2.Lerp(from.Scale, to.Scale, amount);
                    target.Rotate(MathHelper.Lerp(from.Rotation, to.Rotation, amount));
                    return;
                }
                time -= to.Duration;
            }
            // Reached once elapsed time covers every duration; the final values are set exactly
            // rather than interpolated.
            var last = _points[_points.Count - 1];
            target.Translate(last.Position);
            target.LocalScale = last.Scale;
            target.Rotate(last.Rotation);
            _isPlaying = false;
            Completed?.Invoke();
        }
    }
}
