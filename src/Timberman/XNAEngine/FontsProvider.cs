/*
 * Caches fonts by name, loading them through the global content manager, which must be set on
 * SceneManager.RenderContext before AddFont is called.
 */
using System.Collections.Generic;
using FontStashSharp;

namespace Timberman.XNAEngine
{
    /// <summary>
    /// Fonts by name, loaded from Content/Fonts/&lt;name&gt;.ttf.
    /// </summary>
    public static class FontsProvider
    {
        private static readonly Dictionary<string, FontSystem> _fonts = new Dictionary<string, FontSystem>();

        public static void AddFont(string name)
        {
            // Adding a name again replaces its entry.
            _fonts[name] = SceneManager.RenderContext.GlobalContentManager.Load<FontSystem>("Fonts/" + name);
        }

        public static FontSystem GetFont(string name)
        {
            // Throws KeyNotFoundException for a name never added.
            return _fonts[name];
        }
    }
}
