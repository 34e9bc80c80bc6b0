/*
 * Reads the scene manifest Data/Scenes.xml and registers everything it lists. Each Scene element
 * becomes a game-level, menu or shop scene added to SceneManager, with its own content manager and
 * a layout document from Data/Scenes/<Name>.xml. Each Sound, Song and Font element is then handed
 * by name to SoundsProvider or FontsProvider.
 */
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Content;
using Timberman.XNAEngine;
using Timberman.XNAEngine.Sounds;

namespace Timberman.Scenes
{
    public class SceneLoader
    {
        /// <summary>
        /// Keeps the parsed manifest after LoadScenes returns; each call replaces it.
        /// </summary>
        static XDocument _loadedData;

        public static void LoadScenes()
        {
            _loadedData = XMLLoader.LoadDocument("Data/Scenes.xml");
            // Descendants matches Scene elements at any depth. Every Scene needs Name and Type
            // attributes, because a missing one gives a null Attribute and reading .Value then
            // throws.
            var scenes = _loadedData.Descendants("Scene").ToList();
            if (scenes != null)
            {
                foreach (var scene in scenes)
                {
                    var name = scene.Attribute("Name").Value;

                    // The content folder defaults to the scene name and the optional
                    // ContentManager attribute overrides it, e.g. Name="Shop" with no
                    // ContentManager gives <root>\Scenes\Shop.
                    var contentName = name;

                    var contentNameAttribute = scene.Attribute("ContentManager");

                    if (contentNameAttribute != null)
                    {
                        contentName = contentNameAttribute.Value;
                    }

                    var content = SceneManager.RenderContext.GetContentManager(SceneManager.RenderContext.GlobalContentManager.RootDirectory + @"\Scenes\" + contentName);

                    // A Type other than GameLevel, Menu or Shop matches no case, so that scene is
                    // skipped. The data file is always named after Name, even when ContentManager
                    // is set.
                    switch (scene.Attribute("Type").Value)
                    {
                        case "GameLevel":
                            SceneManager.AddGameScene(new GameLevelScene(name, content)
                            {
                                SceneData = XMLLoader.LoadDocument(string.Format("Data/Scenes/{0}.xml", name))
                            });
                            break;
                        case "Menu":
                            SceneManager.AddGameScene(new MenuScene(name, content)
                            {
                                SceneData = XMLLoader.LoadDocument(string.Format("Data/Scenes/{0}.xml", name))
                            });
                            break;
                        case "Shop":
                            SceneManager.AddGameScene(new ShopScene(name, content)
                            {
                                SceneData = XMLLoader.LoadDocument(string.Format("Data/Scenes/{0}.xml", name))
                            });
                            break;
                    }

                }
            }

            // Sounds, songs and fonts are registered only by their Name attribute and, like
            // scenes, are found at any depth.
            var sounds = _loadedData.Descendants("Sound").ToList();
            if (sounds != null)
            {
                foreach (var sound in sounds)
                {
                    SoundsProvider.AddSound(sound.Attribute("Name").Value);
                }
            }

            var songs = _loadedData.Descendants("Song").ToList();

            if (songs != null)
            {
                foreach (var song in songs)
                {
                    SoundsProvider.AddSong(song.Attribute("Name").Value);
                }
            }

            var fonts = _loadedData.Descendants("Font").ToList();

            if (fonts != null)
            {
                foreach (var font in fonts)
                {
                    FontsProvider.AddFont(font.Attribute("Name").Value);
                }
            }
        }
    }
}
