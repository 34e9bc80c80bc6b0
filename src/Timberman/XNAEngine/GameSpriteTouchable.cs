using System;

namespace Timberman.XNAEngine
{
    /// <summary>
    /// A sprite that reports taps. Its children are updated first, so buttons inside it take a
    /// tap before it does and can cancel it.
    /// </summary>
    public class GameSpriteTouchable : GameSprite
    {
        public GameSpriteTouchable(string assetFile)
            : base(assetFile)
        {
        }

        public event Action OnClick;

        public TouchTracker Touch { get; } = new TouchTracker();

        protected virtual bool IsTouchEnabled => true;

        public override void Update(RenderContext renderContext)
        {
            base.Update(renderContext);
            if (!IsTouchEnabled)
                Touch.CancelTouch();
            else if (Touch.Update(renderContext, this))
                OnClick?.Invoke();
        }
    }
}
