/*
 * Shows the shared scenery with a cleared trunk, and its buttons switch to the GameLevel or Shop
 * scene or start a purchase. MenuScene never sets IsPlaying, so its taps do not chop.
 */
using Timberman.XNAEngine;
using Timberman.XNAEngine.Animations;
using Timberman.Common;

namespace Timberman.Scenes
{
    public class MenuScene : BaseScene
    {
        public MenuScene(string sceneName, Microsoft.Xna.Framework.Content.ContentManager content)
            : base(sceneName, content)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            foreach (var button in Buttons)
            {
                switch (button.Action)
                {
                    case "Play":
                        button.OnClick += () =>
                        {
                            SceneManager.SetActiveScene("GameLevel", SceneTranslationModes.None, 3400f);
                        }; break;
                    case "Shop":
                        button.OnClick += () =>
                        {                            
                            StoreManager.BuyLicense("com.dravolix.lana.donate");
                        };
                        break;
                    case "Characters":
                        button.OnClick += () =>
                        {
                            SceneManager.SetActiveScene("Shop", SceneTranslationModes.None, 3400f);
                        }; break;
                }
            }
        }

        public override void Update(XNAEngine.RenderContext renderContext)
        {
            base.Update(renderContext);
        }

        public void Restart()
        {
            this.ClearScene();
        }

        public void Start()
        {
        }

        /// <summary>
        /// Clears the trunk after the base activation, so that UpdateTrees regrows it from the
        /// bottom.
        /// </summary>
        public override void Activated()
        {
            base.Activated();
            this.Restart();
        }
    }
}
