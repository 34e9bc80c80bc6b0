/*
 * Loads assets from plain files. Load combines RootDirectory with the asset name, uses forward
 * slashes, and returns the cached object when that path was loaded before. Otherwise it picks a
 * loader by the requested type, adds the matching extension and caches the result under the same
 * path key. Any type other than Song, SoundEffect and FontSystem is read as a PNG texture, which
 * needs the graphics device service the game registers.
 */
using System;
using System.IO;
using FontStashSharp;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Timberman.XNAEngine
{
    /// <summary>
    /// Loads content from plain files under RootDirectory, once each: textures from .png, sounds
    /// from .wav, songs from .ogg and fonts from .ttf.
    /// </summary>
    public class RawContentManager : ContentManager
    {
        public RawContentManager(IServiceProvider serviceProvider, string rootDirectory)
            : base(serviceProvider, rootDirectory)
        {
        }

        public override T Load<T>(string assetName)
        {
            // The cache key carries no extension or type, so one name maps to one object whatever
            // T is requested.
            var path = Path.Combine(RootDirectory, assetName).Replace('\\', '/');
            if (LoadedAssets.TryGetValue(path, out var loaded))
                return (T)loaded;

            object asset;
            if (typeof(T) == typeof(Song))
            {
                // Songs are the one type not read through TitleContainer; the .ogg is handed over
                // as a URI under the application's base directory.
                asset = Song.FromUri(assetName, new Uri(Path.Combine(AppContext.BaseDirectory, path + ".ogg"), UriKind.Relative));
            }
            else if (typeof(T) == typeof(SoundEffect))
            {
                // Each stream is closed as soon as its asset has been built from it.
                using (var stream = TitleContainer.OpenStream(path + ".wav"))
                    asset = SoundEffect.FromStream(stream);
            }
            else if (typeof(T) == typeof(FontSystem))
            {
                var fontSystem = new FontSystem();
                using (var stream = TitleContainer.OpenStream(path + ".ttf"))
                    fontSystem.AddFont(stream);
                asset = fontSystem;
            }
            else
            {
                // The game's graphics device service supplies the device the texture is created
                // on.
                var graphics = (IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService));
                using (var stream = TitleContainer.OpenStream(path + ".png"))
                    asset = Texture2D.FromStream(graphics.GraphicsDevice, stream);
            }
            // Cached before returning, so the next Load of the same path skips the file.
            LoadedAssets[path] = asset;
            return (T)asset;
        }
    }
}
