/*
 * Builds a scene in Initialize. A sprite with no asset becomes the root, AddChildren walks the
 * SceneData XML recursively to create objects beneath it, and Buttons and Texts collect those
 * kinds so scene code can look them up. LoadContent, Update and Draw visit the root tree first and
 * then the separately kept scene objects. SceneData must be set before Initialize, and Initialize
 * must run before LoadContent, since the tree does not exist earlier.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Timberman.XNAEngine.Animations;

namespace Timberman.XNAEngine
{
    /// <summary>
    /// A screen built from its SceneData: every element under the root Scene element becomes an
    /// object of _background (Sprite, Touchable, Button, Text, each with Tag, X, Y, Z, Visible and
    /// its own children; a Path element gives its parent a PathAnimation). Objects added by code
    /// are kept apart in SceneObjects2D and drawn over the tree.
    /// </summary>
    public class GameScene
    {
        /// <summary>
        /// Root of the XML-built tree; null until Initialize, and with no texture, so it only
        /// carries children.
        /// </summary>
        protected GameSprite _background;
        /// <summary>
        /// Kept outside the tree, so these objects draw after, and over, the whole XML tree
        /// whatever their Z; their Z orders them only among themselves.
        /// </summary>
        private readonly List<GameObject2D> _sceneObjects = new List<GameObject2D>();

        public GameScene(string name, ContentManager content)
        {
            SceneName = name;
        }

        public string SceneName { get; }

        public XDocument SceneData { get; set; }

        public List<GameButton> Buttons { get; } = new List<GameButton>();

        public List<TextPrinter> Texts { get; } = new List<TextPrinter>();

        public IEnumerable<GameObject2D> SceneObjects2D => _sceneObjects;

        public GameButton GetButton(string action)
        {
            // The first button whose Action matches, or null; with duplicate actions the earliest
            // in document order wins.
            return Buttons.FirstOrDefault(f => f.Action == action);
        }

        public void AddSceneObject(GameObject2D sceneObject)
        {
            _sceneObjects.Add(sceneObject);
        }

        public void RemoveSceneObject(GameObject2D sceneObject)
        {
            _sceneObjects.Remove(sceneObject);
        }

        public virtual void Initialize()
        {
            _background = new GameSprite(null);
            // SceneData.Root is the Scene element itself, so its child elements become the root's
            // children.
            AddChildren(_background, SceneData.Root);
            // Runs after the whole tree is built, so every object is initialized with its parent
            // link in place.
            _background.Initialize();
            foreach (var sceneObject in _sceneObjects)
                sceneObject.Initialize();
        }

        public virtual void LoadContent(ContentManager contentManager)
        {
            // Game1 passes its RawContentManager here, so a texture used by several sprites is
            // loaded once.
            _background.LoadContent(contentManager, false);
            foreach (var sceneObject in _sceneObjects)
                sceneObject.LoadContent(contentManager, false);
        }

        /// <summary>
        /// SceneManager calls this each time the scene becomes active, including on NavigateBack.
        /// </summary>
        public virtual void Activated()
        {
        }

        /// <summary>
        /// Called on the scene being left, before the next scene's Activated.
        /// </summary>
        public virtual void Deactivated()
        {
        }

        public virtual void Update(RenderContext renderContext)
        {
            _background.Update(renderContext);
            // A copy is iterated so an update can add or remove scene objects during the frame.
            foreach (var sceneObject in _sceneObjects.ToList())
            {
                if (sceneObject.CanDraw)
                    sceneObject.Update(renderContext);
            }
        }

        public virtual void Draw(RenderContext renderContext)
        {
            _background.Draw(renderContext);
            // A stable sort, so scene objects with equal Z draw in the order they were added.
            foreach (var sceneObject in _sceneObjects.OrderBy(f => f.Z))
            {
                if (sceneObject.CanDraw)
                    sceneObject.Draw(renderContext);
            }
        }

        private void AddChildren(GameObject2D parent, XElement data)
        {
            foreach (var element in data.Elements())
            {
                GameObject2D child;
                // Null when absent; a sprite with no asset then loads no texture.
                var asset = (string)element.Attribute("Asset");
                switch (element.Name.LocalName)
                {
                    case "Sprite":
                        child = new GameSprite(asset);
                        break;
                    case "Touchable":
                        child = new GameSpriteTouchable(asset);
                        break;
                    case "Button":
                        var button = new GameButton(asset) { Action = (string)element.Attribute("Action") };
                        // Buttons and Texts are filled in document order, depth first.
                        Buttons.Add(button);
                        child = button;
                        break;
                    case "Text":
                        var text = new TextPrinter(element);
                        Texts.Add(text);
                        child = text;
                        break;
                    case "Path":
                        // A Path element makes no object; it sets its parent's PathAnimation from
                        // its Point children. Scale defaults to 1 on both axes and Rotation
                        // defaults to 0, while a missing X, Y or Duration throws on the cast. A
                        // second Path under the same parent replaces the first.
                        parent.PathAnimation = new PathAnimation(element.Elements("Point").Select(f => new PathAnimationPoint(
                            new Vector2((float)f.Attribute("X"), (float)f.Attribute("Y")),
                            Vector2.One * ((float?)f.Attribute("Scale") ?? 1),
                            (float?)f.Attribute("Rotation") ?? 0,
                            (float)f.Attribute("Duration"))).ToList());
                        continue;
                    default:
                        // Unknown element names are skipped along with their whole subtree.
                        continue;
                }
                child.Tag = (string)element.Attribute("Tag");
                // Missing Z, Visible, X and Y default to 0, true, 0 and 0; X and Y are local to
                // the parent.
                child.Z = (int?)element.Attribute("Z") ?? 0;
                child.CanDraw = (bool?)element.Attribute("Visible") ?? true;
                child.Translate((float?)element.Attribute("X") ?? 0, (float?)element.Attribute("Y") ?? 0);
                parent.AddChild(child);
                // Recursion makes nested elements children of this object, so a Path nested here
                // animates this object.
                AddChildren(child, element);
            }
        }
    }
}
