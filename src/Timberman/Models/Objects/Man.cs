/*
 * The player figure: one object that owns an idle sprite, a chopping sprite, a tombstone sprite
 * and four bubble sprites as children, and shows only those that fit the current Mode. Work
 * switches to Working, whose one-shot chop animation falls back to Active when it completes unless
 * Die has meanwhile set Rip. Die starts four bubble path animations placed for the current side,
 * then sets Rip. IsLeft mirrors the figure and moves it to one of two fixed spots. Once a
 * non-local LoadContent has run, IsLoaded makes later Initialize and LoadContent calls return
 * early.
 */
namespace Timberman.Models.Objects
{
    using System;
    using System.Linq;
    using Timberman.XNAEngine;
    using Timberman.XNAEngine.Animations;
    using Timberman.XNAEngine.Sounds;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    public class Man : GameObject2D
    {
        public event Action OnWork;

        public event Action OnDeath;

        /// <summary>
        /// Starts as Working so that the constructor's assignment to Active is a real change and
        /// runs the setter's Active branch, which hides the chop sprite and starts the idle loop.
        /// </summary>
        private ManMode _mode = ManMode.Working;

        public Man(System.Xml.Linq.XElement data)
        {
            // Each attribute must be present: a missing one makes FirstOrDefault return null and
            // .Value throw, and int.Parse throws on text that is not a number.
            ID = int.Parse(data.Attributes("ID").FirstOrDefault().Value);
            Cost = int.Parse(data.Attributes("Cost").FirstOrDefault().Value);
            CostTotal = int.Parse(data.Attributes("CostTotal").FirstOrDefault().Value);
            Name = data.Attributes("Name").FirstOrDefault().Value;

            // The idle and chop sprites load the same asset and differ only in which frames they
            // play and how fast.
            _activeMan = new GameSprite($"Animations/ManActive/{ID}");
            // Idle loop: alternates frames 0 and 1 with a long interval of 355, repeating until
            // stopped.
            _activeMan.FrameAnimation = new FrameAnimation(System.Xml.Linq.XElement.Parse(
            @"<Animation
              Type=""FrameAnimation""
              FrameInterval=""355""
              Frames=""3""
              FramesOrder=""0,1""
              IsLooping=""true""
              FramesInRow=""3""
              AutoPlay=""true""
              PlayOnClick=""false""
              />"));
            AddChild(_activeMan);

            _workingMan = new GameSprite($"Animations/ManActive/{ID}");
            // Chop: six frame steps (0,2,2,0,1,0) at interval 70, played once, so it ends on its
            // own and raises Completed.
            _workingMan.FrameAnimation = new FrameAnimation(System.Xml.Linq.XElement.Parse(
            @"<Animation
              Type=""FrameAnimation""
              FrameInterval=""70""
              Frames=""3""
              FramesOrder=""0,2,2,0,1,0""
              IsLooping=""false""
              FramesInRow=""3""
              AutoPlay=""true""
              PlayOnClick=""false""
              />"));
            // The Rip check stops a chop that is still running during Die from replacing the
            // tombstone with the idle sprite. The handler gets no render context, so the scene's
            // shared one is used to advance the newly shown idle sprite at once.
            _workingMan.FrameAnimation.Completed += () => {
                if (Mode != ManMode.Rip)
                    Mode = ManMode.Active;
                _activeMan.Update(SceneManager.RenderContext);
            };
            AddChild(_workingMan);

            _rip = new GameSprite("Textures/rip");
            AddChild(_rip);

            _bubble1 = new GameSprite("Textures/sprBubble");
            _bubble2 = new GameSprite("Textures/sprBubble");
            _bubble3 = new GameSprite("Textures/sprBubble");
            _bubble4 = new GameSprite("Textures/sprBubble");
            // The bubbles stay hidden until Die shows them.
            _bubble1.CanDraw = _bubble2.CanDraw = _bubble3.CanDraw = _bubble4.CanDraw = false;
            AddChild(_bubble1);
            AddChild(_bubble2);
            AddChild(_bubble3);
            AddChild(_bubble4);

            Mode = ManMode.Active;
            // Runs the side setter so the first placement and mirroring are applied.
            IsLeft = true;
        }

        public ManMode Mode {
            get => _mode;
            set {
                // Assigning the current mode does nothing, so calling Work while already Working
                // does not restart the chop animation.
                if (_mode != value) {
                    _mode = value;
                    if (_mode == ManMode.Active) {
                        _rip.CanDraw = false;
                        _workingMan.FrameAnimation.StopAnimation();
                        _workingMan.CanDraw = false;

                        _activeMan.CanDraw = true;
                        // Resets the tint, since Inactive shares this sprite and darkens it.
                        _activeMan.Color = Color.White;
                        _activeMan.FrameAnimation.PlayAnimation();

                    } else if (_mode == ManMode.Inactive) {
                        _rip.CanDraw = false;
                        _workingMan.FrameAnimation.StopAnimation();
                        _workingMan.CanDraw = false;

                        _activeMan.CanDraw = true;
                        _activeMan.Color = Color.DarkGray;
                        _activeMan.FrameAnimation.PlayAnimation();

                    } else if (_mode == ManMode.Working) {
                        _rip.CanDraw = false;
                        _activeMan.FrameAnimation.StopAnimation();
                        _activeMan.CanDraw = false;

                        _workingMan.CanDraw = true;
                        _workingMan.FrameAnimation.PlayAnimation();

                    } else if (_mode == ManMode.Rip) {
                        // Bubble visibility is not touched here; Die shows the bubbles and their
                        // own animation hides them.
                        _activeMan.FrameAnimation.StopAnimation();
                        _activeMan.CanDraw = false;
                        _workingMan.FrameAnimation.StopAnimation();
                        _workingMan.CanDraw = false;

                        _rip.CanDraw = true;
                    }
                }
            }
        }

        private bool _isLeft = false;
        public bool IsLeft {
            get => _isLeft;
            // No equality check: every assignment reapplies the flip and calls Translate again.
            // Left uses no flip at x 100; right flips horizontally at x 400; y is 750 for both.
            set {
                _isLeft = value;
                if (value) {
                    _workingMan.Effect = SpriteEffects.None;
                    _activeMan.Effect = SpriteEffects.None;
                    _rip.Translate(-25, 10);
                    Translate(100, 750);
                } else {
                    _workingMan.Effect = SpriteEffects.FlipHorizontally;
                    _activeMan.Effect = SpriteEffects.FlipHorizontally;
                    _rip.Translate(60, 10);
                    Translate(400, 750);
                }
            }
        }

        public int Cost { get; private set; }
        public int CostTotal { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// Set by LoadContent after a non-local load and read by Initialize and LoadContent to skip
        /// repeat work.
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// OnWork is raised on every call, even when the mode was already Working and the animation
        /// kept running.
        /// </summary>
        public void Work()
        {
            SoundsProvider.PlaySound("chop");

            Mode = ManMode.Working;
            OnWork?.Invoke();
        }

        /// <summary>
        /// The bubbles are set up before Mode becomes Rip, and OnDeath fires last, so handlers see
        /// the figure already in Rip.
        /// </summary>
        public void Die()
        {
            SoundsProvider.PlaySound("fail");

            // Each bubble travels between two path points; at the second it is scaled to half size.
            float duration = 100;
            float endScale = .5f;

            // The four bubbles start on the corners of a 100 by 100 square and each moves 50
            // outward on both axes while shrinking. For example, on the left bubble1 goes from
            // (0,0) to (-50,-50) and bubble4 from (100,100) to (150,150). The right-side square is
            // the same, shifted 100 in x.
            if (IsLeft) {
                var d1 = new PathAnimationPoint(Vector2.Zero, Vector2.One, 0, duration);
                var d2 = new PathAnimationPoint(new Vector2(-50, -50), Vector2.One * endScale, 0, duration);
                // A new PathAnimation is created on each call, so the Completed handler below is
                // attached only to this run's animation.
                _bubble1.PathAnimation = new PathAnimation(new System.Collections.Generic.List<PathAnimationPoint>() { d1, d2 });
                // Only bubble1 carries a handler; all four are given the same durations and
                // started together, so it hides all of them.
                _bubble1.PathAnimation.Completed += () =>
                {
                    _bubble1.CanDraw = _bubble2.CanDraw = _bubble3.CanDraw = _bubble4.CanDraw = false;
                };

                var d3 = new PathAnimationPoint(new Vector2(100, 0), Vector2.One, 0, duration);
                var d4 = new PathAnimationPoint(new Vector2(150, -50), Vector2.One * endScale, 0, duration);
                _bubble2.PathAnimation = new PathAnimation(new System.Collections.Generic.List<PathAnimationPoint>() { d3, d4 });

                var d5 = new PathAnimationPoint(new Vector2(0, 100), Vector2.One, 0, duration);
                var d6 = new PathAnimationPoint(new Vector2(-50, 150), Vector2.One * endScale, 0, duration);
                _bubble3.PathAnimation = new PathAnimation(new System.Collections.Generic.List<PathAnimationPoint>() { d5, d6 });

                var d7 = new PathAnimationPoint(new Vector2(100, 100), Vector2.One, 0, duration);
                var d8 = new PathAnimationPoint(new Vector2(150, 150), Vector2.One * endScale, 0, duration);
                _bubble4.PathAnimation = new PathAnimation(new System.Collections.Generic.List<PathAnimationPoint>() { d7, d8 });

                _bubble1.PathAnimation.PlayAnimation();
                _bubble2.PathAnimation.PlayAnimation();
                _bubble3.PathAnimation.PlayAnimation();
                _bubble4.PathAnimation.PlayAnimation();

                // Shown after their animations start, so they appear along their paths.
                _bubble1.CanDraw = _bubble2.CanDraw = _bubble3.CanDraw = _bubble4.CanDraw = true;
            } else {
                var d1 = new PathAnimationPoint(new Vector2(100, 0), Vector2.One, 0, duration);
                var d2 = new PathAnimationPoint(new Vector2(50, -50), Vector2.One * endScale, 0, duration);
                _bubble1.PathAnimation = new PathAnimation(new System.Collections.Generic.List<PathAnimationPoint>() { d1, d2 });
                _bubble1.PathAnimation.Completed += () =>
                {
                    _bubble1.CanDraw = _bubble2.CanDraw = _bubble3.CanDraw = _bubble4.CanDraw = false;
                };

                var d3 = new PathAnimationPoint(new Vector2(200, 0), Vector2.One, 0, duration);
                var d4 = new PathAnimationPoint(new Vector2(250, -50), Vector2.One * endScale, 0, duration);
                _bubble2.PathAnimation = new PathAnimation(new System.Collections.Generic.List<PathAnimationPoint>() { d3, d4 });

                var d5 = new PathAnimationPoint(new Vector2(100, 100), Vector2.One, 0, duration);
                var d6 = new PathAnimationPoint(new Vector2(50, 150), Vector2.One * endScale, 0, duration);
                _bubble3.PathAnimation = new PathAnimation(new System.Collections.Generic.List<PathAnimationPoint>() { d5, d6 });

                var d7 = new PathAnimationPoint(new Vector2(200, 100), Vector2.One, 0, duration);
                var d8 = new PathAnimationPoint(new Vector2(250, 150), Vector2.One * endScale, 0, duration);
                _bubble4.PathAnimation = new PathAnimation(new System.Collections.Generic.List<PathAnimationPoint>() { d7, d8 });

                _bubble1.PathAnimation.PlayAnimation();
                _bubble2.PathAnimation.PlayAnimation();
                _bubble3.PathAnimation.PlayAnimation();
                _bubble4.PathAnimation.PlayAnimation();

                _bubble1.CanDraw = _bubble2.CanDraw = _bubble3.CanDraw = _bubble4.CanDraw = true;
            }

            Mode = ManMode.Rip;
            OnDeath?.Invoke();
        }

        private GameSprite _activeMan;
        private GameSprite _workingMan;

        private GameSprite _rip;

        private GameSprite _bubble1;
        private GameSprite _bubble2;
        private GameSprite _bubble3;
        private GameSprite _bubble4;

        public override void Initialize()
        {
            // After the first non-local load this is skipped, so base initialization does not run
            // again.
            if (IsLoaded)
                return;

            base.Initialize();
        }

        public override void Update(RenderContext renderContext)
        {
            base.Update(renderContext);
        }

        public override void LoadContent(ContentManager contentManager, bool isLocal)
        {
            if (IsLoaded)
                return;

            base.LoadContent(contentManager, isLocal);
            // Only a non-local load sets IsLoaded, so local loads run again on each call.
            if (!isLocal)
                IsLoaded = true;
        }
    }
}
