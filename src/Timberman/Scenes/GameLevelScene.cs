/*
 * Adds a round's flow to the shared chopping scene. The round starts in Start mode, switches to
 * Playing on the first touch, and switches to GameOver when the man dies. Each chop raises the
 * score by one and refills the health bar. The bar drains every playing frame, and when it empties
 * the man dies. On death the best and total scores are stored, the game-over panel slides in, and
 * Play stays disabled until that animation completes. Activated subscribes to the man, bar and
 * panel events, and Deactivated removes the same handlers, so reactivating the scene does not
 * stack them.
 */
using System.Linq;
using Timberman.Common;
using Timberman.Models.Objects;
using Timberman.XNAEngine;
using Timberman.XNAEngine.Animations;
using Timberman.XNAEngine.Sounds;

namespace Timberman.Scenes
{
    public class GameLevelScene : BaseScene
    {
        private GameMode _gameMode;
        private TextPrinter _scoreLabel;
        private TextPrinter _bestLabel;
        private TextPrinter _currentLabel;
        private TextPrinter _levelLabel;

        private GameSprite _startPanel;
        private GameSprite _overPanel;
        private GameSprite _buttonsPanel;
        private GameSprite _gamePanel;
        private GameButton _playButton;

        private int _score;
        private Healthbar _bar = new Healthbar();
        private int _level = 1;
        private int _levelVisible = 0;
        private int _adCounter;
        public GameLevelScene(string sceneName, Microsoft.Xna.Framework.Content.ContentManager content)
            : base(sceneName, content)
        {
            // Reports fulfillment after any purchase. An exception from the report is swallowed.
            StoreManager.Purchased += () => {
                try
                {
                    StoreManager.ReportProductFulfillment("com.dravolix.lana.donate");
                }
                catch
                {
                }
            };
        }

        public int Score
        {
            get
            {
                return _score;
            }
            set
            {
                _score = value;
                // The level is score / 20 + 1. For example, score 39 gives level 2 and score 40
                // gives level 3. A level change plays a sound and shows the label again with its
                // timer reset.
                int newLevel = _score / 20 + 1;
                if (newLevel != _level)
                {
                    SoundsProvider.PlaySound("level");
                    _level = newLevel;
                    _levelLabel.Text = _level.ToString();
                    _levelLabel.CanDraw = true;
                    _levelVisible = 0;
                    _levelLabel.Update(SceneManager.RenderContext);
                    // TreeId becomes 2 for levels 100 to 199 and 1 for levels 200 and above.
                    if (_level > 99)
                    {
                        if (_level < 200)
                        {
                            TreeId = 2;
                        }
                        else
                        {
                            TreeId = 1;
                        }
                    }
                }
            }
        }

        public GameMode Mode
        {
            get
            {
                return _gameMode;
            }
            set
            {
                // Only a real change is applied. IsPlaying is false only in GameOver, so the base
                // tap handler chops in Start mode as well.
                if (_gameMode != value)
                {
                    _gameMode = value;
                    this.IsPlaying = value != GameMode.GameOver;
                }                
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            _bar.Initialize();
            foreach (var button in Buttons)
            {
                switch (button.Action)
                {
                    // Play picks a new skin before restarting the round and cancels the touch so
                    // the press does not chop.
                    case "Play":
                        _playButton = button;
                        button.OnClick += () =>
                        {   
                            this.ResetSkin();
                            this.Restart();
                            _toachProvider.Touch.CancelTouch();
                        }; break;
                    case "Share":
                        button.OnClick += () =>
                            {
                                NavTasks.ShareStatus("My best score in Timberman game is " + Settings.Best + " http://link.example/timberman #timberman");
                            }; break;
                    case "Shop":
                        button.OnClick += () =>
                            {
                                StoreManager.BuyLicense("com.dravolix.lana.donate");
                            };
                        break;
                }
            }
            _gamePanel = _toachProvider.Children.FirstOrDefault(f => f.Tag == "GamePanel") as GameSprite;
            _bar.Translate(230, 0);
            _gamePanel.AddChild(_bar);
            _startPanel = _toachProvider.Children.FirstOrDefault(f => f.Tag == "StartPanel") as GameSprite;
            _overPanel = _toachProvider.Children.FirstOrDefault(f => f.Tag == "GameOverPanel") as GameSprite;
            _buttonsPanel = _toachProvider.Children.FirstOrDefault(f => f.Tag == "ButtonsPanel") as GameSprite;
            _scoreLabel = Texts.FirstOrDefault(f => f.Tag == "ScoreLabel") as TextPrinter;
            _bestLabel = Texts.FirstOrDefault(f => f.Tag == "BestLabel") as TextPrinter;
            _currentLabel = Texts.FirstOrDefault(f => f.Tag == "CurrentLabel") as TextPrinter;
            _levelLabel = Texts.FirstOrDefault(f => f.Tag == "LevelLabel") as TextPrinter;
            // The first tap on the touch surface starts play. That same tap is also handled by the
            // base chop logic.
            _toachProvider.OnClick += () =>
            {
                if (this.Mode == GameMode.Start)
                {
                    this.Mode = GameMode.Playing;
                }
            };
        }

        public override void Update(RenderContext renderContext)
        {
            _startPanel.CanDraw = this.Mode == GameMode.Start;

            if (this.Mode == GameMode.Playing)
            {
                _gamePanel.CanDraw = true;
                _bar.DecreaseValue();
                if (_levelLabel.CanDraw)
                {
                    // The level label hides after more than 3000 ms of playing time. The timer
                    // only advances in Playing mode.
                    _levelVisible += renderContext.GameTime.ElapsedGameTime.Milliseconds;
                    if (_levelVisible > 3000) {
                        _levelLabel.CanDraw = false;
                        _levelVisible = 0;
                    }
                }
            }
            else
            {
                _gamePanel.CanDraw = false;
            }
            _overPanel.CanDraw = _buttonsPanel.CanDraw = this.Mode == GameMode.GameOver;
            _scoreLabel.Text = Score.ToString();
            base.Update(renderContext);
        }

        public void Restart() {
            this.ClearScene();
            _bar.Reset();
            // _level is set to 1 before Score = 0, so the setter sees no level change and plays no
            // sound.
            _level = 1;
            Score = 0;
            TreeId = 0;            
            this.Mode = GameMode.Start;
            Settings.Timberman.Mode = ManMode.Active;
        }

        public void Start() {
        }

        public override void Activated()
        {
            base.Activated();
            this.Restart();
            Settings.Timberman.OnWork += Timberman_OnWork;
            Settings.Timberman.OnDeath += Timberman_OnDeath;
            _bar.OnDeath += _bar_OnDeath;
            _overPanel.PathAnimation.Completed += PathAnimation_Completed;
        }

        private void _bar_OnDeath()
        {
            Settings.Timberman.Die();
        }

        /// <summary>
        /// Parks the panel at (133, 0) and enables Play again. The counter goes 0 to 1 to 2 to 3,
        /// and then the next completion resets it and calls NavTasks, so that call happens on every
        /// fourth game over.
        /// </summary>
        private void PathAnimation_Completed()
        {
            _overPanel.Translate(133, 0);
            _playButton.IsEnabled = true;
            if (_adCounter > 2) {
                _adCounter = 0 ;
                NavTasks.ShowAdMobI();
            } else {
                _adCounter++;
            }
        }

        private void Timberman_OnDeath()
        {
            if (Score > Settings.Best)
            {
                Settings.Best = Score;
            }
            Settings.Total += Score;
            _bestLabel.Text = Settings.Best.ToString();
            _currentLabel.Text = Score.ToString();
            _levelLabel.CanDraw = false;
            // Setting GameOver turns IsPlaying off, so taps stop chopping while the panel animates
            // in.
            Mode = GameMode.GameOver;
            _overPanel.PathAnimation.PlayAnimation();
            _playButton.IsEnabled = false;
        }

        private void Timberman_OnWork()
        {
            Score += 1;
            _bar.IncreaseValue();
        }

        public override void Deactivated()
        {
            base.Deactivated();
            Settings.Timberman.OnWork -= Timberman_OnWork;
            Settings.Timberman.OnDeath -= Timberman_OnDeath;
            _overPanel.PathAnimation.Completed -= PathAnimation_Completed;
            _bar.OnDeath -= _bar_OnDeath;
        }
    }

}
