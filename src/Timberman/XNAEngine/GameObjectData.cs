/*
 * Declares engine enums for object orientation, scene transition styles, scene states and text
 * alignment, with no logic of their own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Timberman.XNAEngine
{
    /// <summary>
    /// Without a Flags attribute, Both is simply the value 2, not Horizontal combined with
    /// Vertical.
    /// </summary>
    public enum GameObjectOrientation { Horizontal, Vertical, Both }
    public enum SceneTranslationModes
    {
        None,
        SlideToLeft,
        SlideToRight,
        SlideToBottom,
        SlideToTop,
        FadeOut
    }
    public enum GameSceneModes { InAnimation, Normal, OutAnimation, OutTranslation, InTranslation, OffScreen }
    public enum TextAlignment
    {
        Top,
        Left,
        Middle,
        Right,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
