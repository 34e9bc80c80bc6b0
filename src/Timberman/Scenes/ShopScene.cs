/*
 * Runs the character shop, a list of Man entries read from Data/Men/men.xml that the player steps
 * through with Left and Right and picks with Select. Initialize binds the buttons and finds the
 * panels and labels by tag. Activated fills the score labels, disables the buttons and plays the
 * panel's slide-in animation. When the animation completes, the buttons are enabled and assigning
 * CurrentID refreshes the shown man. Setting CurrentID clamps it to the list, fetches that man and
 * shows him as unlocked, or as locked with his costs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Timberman.XNAEngine;
using Timberman.Models.Objects;
using System.Xml.Linq;
using Timberman.XNAEngine.Collision;
using Timberman.XNAEngine.Sounds;

namespace Timberman.Scenes
{
    public class ShopScene : BaseScene
    {
        #region Fields

        /// <summary>
        /// Static, so every ShopScene shares it, and each constructor call appends all entries from
        /// the file.
        /// </summary>
        private static List<Man> _men = new List<Man>();

        private GameSprite _overPanel;
        private GameSprite _buttonsPanel;
        private GameSprite _overlayPanel;
        private TextPrinter _totalLabel;
        private TextPrinter _bestLabel;
        private TextPrinter _scoreToLabel;
        private TextPrinter _totalToLabel;
        private TextPrinter _nameLabel;
        private TextPrinter _unlockedLabel;
        private GameButton _leftButton;
        private GameButton _rightButton;
        private GameButton _selectButton;

        /// <summary>
        /// Clamps to [0, Count-1] and refreshes only when the value changes. The same number bounds
        /// the arrows as a list position and is passed to GetTimberman as an ID. With 5 men, Right
        /// on 4 gives 5, which clamps to 4, so nothing happens. With an empty list the value ends
        /// at -1, which equals the start value, so nothing refreshes.
        /// </summary>
        private int CurrentID
        {
            get
            {
                return _currentId;
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }

                var last = _men.Count - 1;

                if (value > last)
                {
                    value = last;
                }

                if (_currentId != value)
                {
                    _currentId = value;
                    _leftButton.IsEnabled = _currentId != 0;
                    _rightButton.IsEnabled = _currentId != last;
                    _man = GetTimberman(_currentId);
                    _nameLabel.Text = _man.Name;

                    // A man is unlocked when either the best score reaches Cost or the running
                    // total reaches CostTotal. For example, Best 60 against Cost 50 unlocks him
                    // whatever Total is. Locked men show both costs under the overlay.
                    if (Settings.Best >= _man.Cost || Settings.Total >= _man.CostTotal)
                    {
                        _selectButton.IsEnabled = true;
                        _man.Mode = ManMode.Active;
                        _unlockedLabel.CanDraw = true;
                        _overlayPanel.CanDraw = false;
                    }
                    else
                    {
                        _man.Mode = ManMode.Inactive;
                        _selectButton.IsEnabled = false;
                        _scoreToLabel.Text = _man.Cost.ToString();
                        _totalToLabel.Text = _man.CostTotal.ToString();
                        _unlockedLabel.CanDraw = false;
                        _overlayPanel.CanDraw = true;
                    }

                    _updateMan = true;
                }
            }
        }

        /// <summary>
        /// Starts at -1, and is set back to -1 when the panel is in, so the next assignment, even
        /// of ID 0, differs and runs the refresh.
        /// </summary>
        private int _currentId = -1;

        #endregion

        public ShopScene(string sceneName, ContentManager content)
            : base(sceneName, content)
        {
            var xDoc = XMLLoader.LoadDocument("Data/Men/men.xml");

            var men = xDoc.Descendants("Man").ToList();

            foreach (var man in men)
            {
                _men.Add(new Man(man));
            }
        }

        /// <summary>
        /// Matches on the Man's ID, not on list position, and returns null when no entry has that
        /// ID.
        /// </summary>
        public static Man GetTimberman(int id)
        {
            return _men.FirstOrDefault(f => f.ID == id);
        }

        public override void Initialize()
        {
            base.Initialize();

            // Buttons are told apart by their Action string, and any other action is left
            // untouched here.
            foreach (var button in Buttons)
            {
                switch (button.Action)
                {
                    case "Left":
                        _leftButton = button;
                        _leftButton.OnClick +=()=> { CurrentID--; };
                        break;
                    case "Right":
                        _rightButton = button;
                        _rightButton.OnClick +=()=> { CurrentID++; };
                        break;
                    case "Select":
                        _selectButton = button;
                        _selectButton.OnClick +=()=>
                        {
                            // The ID is persisted through Settings, while the Man object itself is
                            // only held in memory.
                            Settings.ActiveMan = _man.ID;
                            Settings.Timberman = _man;
                            SceneManager.NavigateBack();
                        };
                        break;
                }
            }

            // The overlay is looked up among the over panel's children, not at the scene's top
            // level.
            _overPanel = _toachProvider.Children.FirstOrDefault(f => f.Tag == "GameOverPanel") as GameSprite;

            _overlayPanel = _overPanel.Children.FirstOrDefault(f => f.Tag == "ShopOverlay") as GameSprite;

            _buttonsPanel = _toachProvider.Children.FirstOrDefault(f => f.Tag == "ButtonsPanel") as GameSprite;

            // Tags differ from field names: ScoreLabel shows Total, CurrentLabel the score cost
            // and LevelLabel the total cost. A missing tag, or an element of another type, leaves
            // the field null.
            _totalLabel = Texts.FirstOrDefault(f => f.Tag == "ScoreLabel") as TextPrinter;
            _bestLabel = Texts.FirstOrDefault(f => f.Tag == "BestLabel") as TextPrinter;
            _scoreToLabel = Texts.FirstOrDefault(f => f.Tag == "CurrentLabel") as TextPrinter;
            _totalToLabel = Texts.FirstOrDefault(f => f.Tag == "LevelLabel") as TextPrinter;
            _nameLabel = Texts.FirstOrDefault(f => f.Tag == "NameLabel") as TextPrinter;
            _unlockedLabel = Texts.FirstOrDefault(f => f.Tag == "UnlockedLabel") as TextPrinter;
        }

        public override void Update(RenderContext renderContext)
        {
            base.Update(renderContext);
        }

        public override void Activated()
        {
            base.Activated();

            _totalLabel.Text = Settings.Total.ToString();

            _bestLabel.Text = Settings.Best.ToString();

            // The buttons stay off while the panel slides in, so no click can change CurrentID
            // before the refresh.
            _selectButton.IsEnabled = _leftButton.IsEnabled = _rightButton.IsEnabled = false;

            _overPanel.PathAnimation.PlayAnimation();

            _overPanel.PathAnimation.Completed += PathAnimation_Completed;
        }

        void PathAnimation_Completed()
        {
            // All three buttons are enabled first, and the CurrentID assignment below then narrows
            // Left, Right and Select to fit the shown man.
            _selectButton.IsEnabled = _leftButton.IsEnabled = _rightButton.IsEnabled = true;

            _overPanel.Translate(133, 0);

            // _man must already be set by this point, or this throws. _currentId is cleared first
            // so setting CurrentID re-applies the button states chosen from the list position,
            // even when the shop reopens on the man it was left on.
            _currentId = -1;
            CurrentID = _man.ID;
        }

        public override void Deactivated()
        {
            base.Deactivated();

            // Activated attaches this handler each time, so removing it here keeps it from running
            // once more for every reopening.
            _overPanel.PathAnimation.Completed -= PathAnimation_Completed;
        }
    }
}
