/*
 * Runs the shared backdrop and tree-chopping mechanics for the menu and game scenes. It recycles
 * pooled clouds and tree segments by toggling CanDraw, and draws from a pool only the items that
 * are hidden. Every frame, Update moves the clouds, slides the trunk down and refills it to
 * Settings.TreeCount, then checks whether the bottom branch is on the man's side. A tap removes
 * the bottom segment with a fly-off animation. The tap handler and UpdateTrees lock the same
 * object, so the segment list is never changed by both at once. Initialize must run before
 * Activated, because ResetSkin and the pools depend on objects that Initialize finds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Timberman.Models.Objects;
using Timberman.XNAEngine;
using Timberman.XNAEngine.Animations;
using Timberman.XNAEngine.Sounds;

namespace Timberman.Scenes
{
    public class BaseScene : GameScene
    {
        /// <summary>
        /// The man currently in the scene. Activated points it at Settings.Timberman when the IDs
        /// differ, and the next Update swaps it in.
        /// </summary>
        protected Man _man;
        protected bool _updateMan;
        /// <summary>
        /// Touch surface found among the background children. The tree segments are added as its
        /// children, and its texture is the foreground skin.
        /// </summary>
        protected GameSpriteTouchable _toachProvider;
        private GameSprite _backScenery;

        /// <summary>
        /// Clouds currently moving. _cloudsCache holds all 16 pooled clouds, and a hidden cloud
        /// counts as free.
        /// </summary>
        private List<GameSprite> _clouds = new List<GameSprite>();
        private List<GameSprite> _cloudsCache = new List<GameSprite>();
        /// <summary>
        /// Visible trunk segments, ordered from bottom to top. _treesCache holds 90 segments: 3
        /// skins, 3 sides, 10 of each.
        /// </summary>
        private List<Tree> _trees = new List<Tree>();
        private List<Tree> _treesCache = new List<Tree>();
        /// <summary>
        /// A branch side held back for one segment so that a bare segment can be placed before it.
        /// </summary>
        private TreeSide? _heldBackSide;
        private TreeSide _lastBranchSide = TreeSide.left;
        public int TreeId;
        protected Random _rand = new Random();
        /// <summary>
        /// Shared by the tap handler and UpdateTrees so that removals and refills of _trees never
        /// overlap.
        /// </summary>
        private object _lockObj = new object();
        public int SkinId = 2;
        /// <summary>
        /// Set to false while the trunk is still sliding into place. During that time a tap may
        /// chop only on the side already in IsLeftSide.
        /// </summary>
        public bool CanChange = true;
        public bool IsLeftSide = true;
        /// <summary>
        /// Background textures keyed by skin 0 to 2, filled in LoadContent. _foreTextures holds the
        /// foreground textures.
        /// </summary>
        private Dictionary<int, Microsoft.Xna.Framework.Graphics.Texture2D> _backTextures =
            new Dictionary<int, Microsoft.Xna.Framework.Graphics.Texture2D>();
        private Dictionary<int, Microsoft.Xna.Framework.Graphics.Texture2D> _foreTextures =
            new Dictionary<int, Microsoft.Xna.Framework.Graphics.Texture2D>();
        public BaseScene(string sceneName, Microsoft.Xna.Framework.Content.ContentManager content)
            : base(sceneName, content)
        {
        }

        public float BirdSpeed
        {
            get;
            protected set;
        }

        public float CloudSpeed
        {
            get;
            protected set;
        }

        public List<Tree> Trees
        {
            get
            {
                return _trees;
            }
        }

        public float Speed
        {
            get;
            set;
        }

        /// <summary>
        /// Muting shows the SoundOn button and hides SoundOff; unmuting does the reverse. A missing
        /// button is skipped.
        /// </summary>
        public bool IsMuted
        {
            get
            {
                return Settings.IsMuted;
            }
            set
            {
                GameButton muteOn = GetButton("SoundOff");
                GameButton muteOff = GetButton("SoundOn");
                if (muteOff != null) muteOff.CanDraw = value;
                if (muteOn != null) muteOn.CanDraw = !value;
                Settings.IsMuted = value;
            }
        }

        public virtual bool IsPlaying
        {
            get;
            set;
        }

        public override void Initialize()
        {
            // Settings.Timberman is added to the scene before base.Initialize runs.
            if (Settings.Timberman == null)
            {
                Settings.Timberman = ShopScene.GetTimberman(Settings.ActiveMan);
            }
            this.AddSceneObject(Settings.Timberman);
            base.Initialize();
            _backScenery = _background.Children.FirstOrDefault(f => f.Tag == "Back") as GameSprite;            
            _toachProvider = _background.Children.FirstOrDefault(f => f is GameSpriteTouchable) as GameSpriteTouchable;
            // X is divided by DeviceScale.X to get layout units. A value above 384 sets isLeft to
            // true.
            _toachProvider.Touch.OnClick += () =>
            {
                if (_trees.Any() && IsPlaying)
                {
                    lock (_lockObj)
                    {
                        bool isLeft = _toachProvider.Touch.PressPointPrevious.X / SceneManager.RenderContext.DeviceScale.X > 384;
                        // While the trunk settles, CanChange is false, so a tap on the other half
                        // leaves IsLeftSide unchanged and fails the check below.
                        if (CanChange)
                        {
                            IsLeftSide = isLeft;
                        }
                        if (IsLeftSide == isLeft)
                        {
                            // IsLeftSide is the side the segment is knocked to, so the man stands
                            // on the tapped half: a tap on the right half places him on the right.
                            Settings.Timberman.IsLeft = !IsLeftSide;
                            Settings.Timberman.Work();
                            Tree tree = _trees.First();
                            // The segment leaves _trees at once, but it stays visible, and so
                            // unavailable to the pool, until its animation completes and hides it.
                            _trees.Remove(tree);
                            tree.PathAnimation = this.RemoveAnimation(tree.LocalPosition, IsLeftSide);
                            tree.PathAnimation.Completed += () =>
                            {
                                tree.CanDraw = false;
                            }; 
                            tree.PathAnimation.PlayAnimation();
                        }
                    }
                }
            };
            // The mute buttons cancel the touch after toggling, so the same press does not also
            // reach the touch surface.
            foreach (var button in Buttons)
            {
                switch (button.Action)
                {
                    case "SoundOff":
                        button.OnClick += () =>
                        {
                            IsMuted = true;
                            _toachProvider.Touch.CancelTouch();
                        }; break;
                    case "SoundOn":
                        button.OnClick += () =>
                        {
                            IsMuted = false;
                            _toachProvider.Touch.CancelTouch();
                        }; break;
                }
            }
            // Must come after _toachProvider is found, because the pooled trees are added as its
            // children.
            this.GenerateObjects();
            _background.ApplyColorToChildren = true;            
        }

        public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager contentManager)
        {
            base.LoadContent(contentManager);
            // Loads three skins, one pair for each index: "Textures/Backgrounds/{i}back" for the
            // background and "Textures/Backgrounds/{i}" for the foreground.
            for (int i = 0; i < 3; i++)
            {
                _backTextures.Add(i,  contentManager.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(string.Format("Textures/Backgrounds/{0}back", i)));
                _foreTextures.Add(i, contentManager.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(string.Format("Textures/Backgrounds/{0}", i)));
            }
        }

        /// <summary>
        /// Builds a two-point path that lasts 950 on each point. It starts at the segment's
        /// position at full scale, and ends at Y 800, half scale, at X -600 with 170 rotation when
        /// isLeft is true, or at X 768 with -170 otherwise.
        /// </summary>
        private PathAnimation RemoveAnimation(Microsoft.Xna.Framework.Vector2 pos, bool isLeft)
        {
            float toX, toR;
            float time = 950;
            if (isLeft)
            {
                toX = -600;
                toR = 170;
            }
            else
            {
                toX = 768;
                toR = -170;
            }            
            PathAnimationPoint p1 = new PathAnimationPoint(pos, Microsoft.Xna.Framework.Vector2.One, 0, time);
            PathAnimationPoint p2 = new PathAnimationPoint(new Microsoft.Xna.Framework.Vector2(toX, 800), Microsoft.Xna.Framework.Vector2.One * 0.5f, toR, time);
            return new PathAnimation(new List<PathAnimationPoint> { p1, p2 });
        }

        public override void Activated()
        {
            base.Activated();
            this.IsMuted = Settings.IsMuted;
            this.ResetSkin();            
            // The song name comes from the Song attribute of the first Scene element in the scene
            // data. An empty value plays nothing.
            var bgSong = SceneData.Descendants("Scene").FirstOrDefault().Attribute("Song").Value;
            if (!string.IsNullOrEmpty(bgSong)) {
                SoundsProvider.PlaySong(bgSong);
            }
            this.BirdSpeed = 7f;
            this.CloudSpeed = 3f;
            this.Speed = Settings.InitialSpeed;
            _man = SceneObjects2D.FirstOrDefault(f => f is Man) as Man;
            // The man is not replaced here. _updateMan defers the swap to the next Update.
            if (_man.ID != Settings.Timberman.ID)
            {
                _updateMan = true;
                _man = Settings.Timberman;
            }
            _man.Mode = ManMode.Active;
            _man.IsLeft = true;
        }

        public void ResetSkin()
        {
            // Next(3) gives 0 to 2, which matches the three texture pairs. UpdateTrees also uses
            // SkinId to pick pooled segments of the same skin.
            this.SkinId = _rand.Next(3);
            _toachProvider.SetTexure(_foreTextures[SkinId]);
            _backScenery.SetTexure(_backTextures[SkinId]);
        }

        public override void Update(RenderContext renderContext)
        {
            // Swaps the stale Man object for Settings.Timberman. The new one is drawn at Z 1000
            // and loaded from the global content manager.
            if (_updateMan)
            {
                _updateMan = false;
                this.RemoveSceneObject(SceneObjects2D.FirstOrDefault(f => f is Man));
                _man.Z = 1000;
                _man.Initialize();
                _man.LoadContent(renderContext.GlobalContentManager, false);
                this.AddSceneObject(_man);
            }

            this.UpdateClouds(renderContext);
            this.UpdateTrees(renderContext);

            // The man dies when the branch on the bottom segment is on his side. For example, a
            // left branch with IsLeft true calls Die.
            if (IsPlaying && _trees.Any())
            {
                var tree = _trees.First();
                if ((tree.Side == TreeSide.left && Settings.Timberman.IsLeft) ||
                   (tree.Side == TreeSide.right && !Settings.Timberman.IsLeft))
                {
                    Settings.Timberman.Die();
                }
            }
            base.Update(renderContext);
        }

        private void UpdateClouds(RenderContext renderContext)
        {
            // Each cloud moves left by CloudSpeed × FPSMod. A cloud is retired once its right edge
            // passes -CloudSpeed; otherwise lastX tracks the rightmost right edge.
            List<GameSprite> offScreen = new List<GameSprite>();
            float lastX = 0;
            foreach (var cloud in _clouds) {
                var pos = cloud.LocalPosition;
                pos += new Microsoft.Xna.Framework.Vector2(-1, 0) * CloudSpeed * renderContext.FPSMod;
                cloud.Translate(pos);
                var currentPosX = cloud.LocalPosition.X + cloud.Width * cloud.LocalScale.X;
                if (currentPosX < -1f * CloudSpeed)
                {
                    offScreen.Add(cloud);
                }
                else if (lastX < currentPosX)
                {
                    lastX = currentPosX;
                }
            }
            foreach (var item in offScreen)
            {
                _clouds.Remove(item);
                item.CanDraw = false;
            }
            // A random offset of -50 to 199 is added to the gap. While that edge is still inside
            // the view, or no clouds remain, one hidden cloud is placed at the right edge of the
            // view at a random Y from 10 to 599.
            lastX += _rand.Next(-50, 200);

            if (lastX < renderContext.ViewSize.X || _clouds.Count == 0)
            {
                var targets = _cloudsCache.Where(f => !f.CanDraw).ToList();
                var newCloud = targets.First();
                newCloud.Translate(renderContext.ViewSize.X, _rand.Next(10, 600));
                _clouds.Add(newCloud);
                newCloud.CanDraw = true;
            }
        }

        private void UpdateTrees(RenderContext renderContext)
        {
            float lastY = 0;
            // lastY is the bottom segment's Y. A value of 0 means there are no segments, so no
            // slide happens.
            if (_trees.Any())
            {
                lastY = _trees.First().LocalPosition.Y;
            }
            if (lastY < Settings.TreePosition && lastY != 0)
            {
                CanChange = false;
                lock (_lockObj)
                {
                    // Each frame the step is Speed × FPSMod, capped so the trunk does not pass
                    // TreePosition. If more than one 172 gap remains, the step also takes in the
                    // excess. For example, with a step of 10 and 400 left, it moves 10 + 228 =
                    // 238, which leaves 162.
                    var pos = new Microsoft.Xna.Framework.Vector2(0, 1) * Speed * renderContext.FPSMod;
                    var neededDelta = Settings.TreePosition - lastY;
                    if (pos.Y > neededDelta)
                    {
                        pos.Y = neededDelta;
                    }
                    else if (neededDelta > 172)
                    {
                        pos.Y += neededDelta - 172;
                    }
                    foreach (var tree in _trees)
                    {
                        var treePos = tree.LocalPosition;
                        treePos += pos;
                        tree.Translate(treePos);
                    }
                }
            }
            else
            {
                CanChange = true;
            }
            lock (_lockObj)
            {
                // Keeps six segments stacked 172 apart.
                while (_trees.Count < Settings.TreeCount)
                {
                    // A held-back side is used first. Otherwise a random value from 0 to 2 is cast
                    // to TreeSide.
                    TreeSide side = _heldBackSide ?? (TreeSide)_rand.Next(3);
                    if (_trees.Count == 0)
                    {
                        // The first segment sits at TreePosition and never has a branch.
                        lastY = Settings.TreePosition;
                        side = TreeSide.none;
                    }
                    else
                    {
                        lastY = _trees.Last().LocalPosition.Y - 172f;
                        var lastSide = _trees.Last().Side;
                        // A branch on the side opposite the previous one is held back in
                        // _heldBackSide and a bare segment goes in first, so opposite branches are
                        // never adjacent.
                        if (side != TreeSide.none && side != lastSide && _heldBackSide == null && lastSide != TreeSide.none)
                        {
                            _heldBackSide = side;
                            side = TreeSide.none;
                        }
                        else
                        {
                            _heldBackSide = null;
                        }
                        // Two bare segments in a row are not allowed. The next one gets a branch
                        // on the side opposite the last branch placed.
                        if (side == TreeSide.none && lastSide == TreeSide.none)
                        {
                            side = _lastBranchSide == TreeSide.left ? TreeSide.right : TreeSide.left;
                        }
                    }
                    if (side != TreeSide.none)
                    {
                        _lastBranchSide = side;
                    }
                    // Picks a hidden pooled segment with the current skin and the chosen side,
                    // then resets the scale and rotation left by the fly-off animation.
                    List<Tree> targets = _treesCache.Where(f => !f.CanDraw && f.ID == SkinId && f.Side == side).ToList();
                    var newTree = targets.First();
                    newTree.Z = 20;
                    newTree.CanDraw = true;
                    newTree.Scale(1);
                    newTree.Rotate(0);
                    newTree.Translate(83f, lastY);
                    _trees.Add(newTree);
                }
            }
        }

        private void GenerateObjects()
        {
            // Creates 16 hidden clouds, 4 × 4, on the background at Z 4.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 1; j < 5; j++)
                {
                    GameSprite cloud = new GameSprite("Textures/cloud");
                    cloud.Z = 4;
                    _background.AddChild(cloud);
                    cloud.DrawInFrontOf3D = false;
                    cloud.CanDraw = false;
                    _cloudsCache.Add(cloud);
                }
            }

            // For each of the 3 skins, creates 10 segments of each side, all hidden, with pivot
            // (300, 86).
            for (int i = 0; i < 3; i++)
            {
                for (int k = 1; k < 11; k++)
                {
                    Tree treeLeft = new Tree(i, TreeSide.left);
                    _toachProvider.AddChild(treeLeft);

                    Tree treeRight = new Tree(i, TreeSide.right);
                    _toachProvider.AddChild(treeRight);

                    Tree treeNone = new Tree(i, TreeSide.none);
                    _toachProvider.AddChild(treeNone);

                    treeLeft.PivotPoint = treeRight.PivotPoint = treeNone.PivotPoint = new Microsoft.Xna.Framework.Vector2(300, 86);
                    treeLeft.CanDraw = treeRight.CanDraw = treeNone.CanDraw = false;

                    treeLeft.Z = 1;
                    treeRight.Z = 1;
                    treeNone.Z = 1;

                    _treesCache.Add(treeLeft);
                    _treesCache.Add(treeRight);
                    _treesCache.Add(treeNone);
                }
            }
        }

        /// <summary>
        /// Hides and drops every active segment. The next UpdateTrees rebuilds the trunk from
        /// TreePosition with a bare bottom segment.
        /// </summary>
        public virtual void ClearScene() {
            ClearObjects(_trees);
        }

        private void ClearObjects<T>(List<T> objects) where T : GameSprite {
            foreach (var o in objects) { 
                o.CanDraw = false;
            }
            objects.Clear();
        }
    }
}
