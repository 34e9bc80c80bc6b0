/*
 * Keeps a value between 0 and 100 and shows it as the horizontal scale of the fill sprite, which
 * sits over the back sprite offset by 4, 4. DecreaseValue drains the value by frame time and
 * raises OnDeath on reaching zero. IncreaseValue adds a fixed amount capped at the maximum, and
 * Reset refills it.
 */
namespace Timberman.Models.Objects
{
    using System;
    using Timberman.XNAEngine;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Time bar of a round: it falls on each playing frame, rises with each chop and raises OnDeath
    /// once when it runs out.
    /// </summary>
    public class Healthbar : GameObject2D
    {
        private const float MaxValue = 100f;
        /// <summary>
        /// Drop per frame at 60 fps, scaled by FPSMod. A 1/30 s frame gives FPSMod 2 and drops 0.5,
        /// so a full bar lasts 400 frames at 60 fps, about 6.7 s.
        /// </summary>
        private const float Decrease = 0.25f;
        private const float Increase = 5f;

        public event Action OnDeath;

        private float _value = MaxValue;
        private GameSprite _fill = new GameSprite("Textures/timebar");

        public Healthbar()
        {
            AddChild(new GameSprite("Textures/timebarBack"));
            _fill.Translate(4, 4);
            AddChild(_fill);
        }

        public void Reset()
        {
            SetValue(MaxValue);
        }

        public void DecreaseValue()
        {
            // Once empty the value no longer moves, so OnDeath fires only on the frame it reaches
            // zero, until the value is raised again.
            if (_value <= 0)
                return;
            SetValue(_value - Decrease * SceneManager.RenderContext.FPSMod);
            if (_value <= 0)
                OnDeath?.Invoke();
        }

        public void IncreaseValue()
        {
            SetValue(Math.Min(MaxValue, _value + Increase));
        }

        private void SetValue(float value)
        {
            // Clamped at 0 so the fill never gets a negative scale; the upper cap is applied by
            // IncreaseValue.
            _value = Math.Max(0, value);
            _fill.LocalScale = new Vector2(_value / MaxValue, 1);
        }
    }
}
