using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Timberman.XNAEngine.Collision;

namespace Timberman.XNAEngine
{
    /// <summary>
    /// Follows the touch that began on a sprite and raises OnClick when it is released, unless
    /// CancelTouch was called in between.
    /// </summary>
    public class TouchTracker
    {
        private int _touchId = -1;

        public event Action OnClick;

        /// <summary>
        /// The tracked touch's last point, in device pixels.
        /// </summary>
        public Vector2 PressPointPrevious { get; private set; }

        public void CancelTouch()
        {
            _touchId = -1;
        }

        internal bool Update(RenderContext renderContext, GameSprite sprite)
        {
            foreach (var touch in renderContext.Touches)
            {
                if (touch.State == TouchLocationState.Pressed)
                {
                    if (HitTester.Contains(sprite, touch.Position / renderContext.DeviceScale))
                    {
                        _touchId = touch.Id;
                        PressPointPrevious = touch.Position;
                    }
                }
                else if (touch.Id == _touchId)
                {
                    PressPointPrevious = touch.Position;
                    if (touch.State == TouchLocationState.Released)
                    {
                        _touchId = -1;
                        OnClick?.Invoke();
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
