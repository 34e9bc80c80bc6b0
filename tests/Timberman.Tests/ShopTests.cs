/*
 * Checks the Shop on the second man: which scores unlock him, that choosing him is saved and used
 * in the level, and that a reopened shop starts on the chosen man. ShowSecondMan waits 40 frames
 * for the shop, pages Left twice and Right once, then returns the active scene.
 */
using System.Linq;
using Timberman.Models.Objects;
using Timberman.XNAEngine;
using Xunit;
using static Timberman.Tests.GameFixture;

namespace Timberman.Tests
{
    [Collection("Game")]
    public class ShopTests
    {
        private readonly GameFixture _game;

        public ShopTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// Opens the Shop and pages to the man of ID 1 (Cost 50, CostTotal 500).
        /// </summary>
        private static GameScene ShowSecondMan()
        {
            ToMenu();
            Click("Characters");
            Frames(40);
            Click("Left");
            Click("Left");
            Click("Right");
            Frames(1);
            return SceneManager.ActiveScene;
        }

        [Fact]
        public void ChosenManIsSavedAndShownInTheLevel()
        {
            _game.Run(() =>
            {
                // A best of 50 meets the man's Cost, so Select is enabled.
                Settings.Best = 50;
                ShowSecondMan();
                Click("Select");

                Assert.Equal(1, Settings.ActiveMan);
                Assert.Equal("Menu", SceneManager.ActiveScene.SceneName);
                var level = Play();
                Assert.Equal(1, level.SceneObjects2D.OfType<Man>().Single().ID);
            });
        }

        [Fact]
        public void ReopenedShopDisablesLeftOnTheFirstMan()
        {
            _game.Run(() =>
            {
                ShowSecondMan();
                // Selecting the first man makes the reopened shop show him, and there Left is
                // disabled.
                Click("Left");
                Click("Select");
                Click("Characters");
                Frames(40);

                Assert.False(SceneManager.ActiveScene.GetButton("Left").IsEnabled);
            });
        }

        [Theory]
        [InlineData(50, 0, true)]
        [InlineData(0, 500, true)]
        [InlineData(49, 499, false)]
        public void ManIsUnlockedWhenBestMeetsCostOrTotalMeetsCostTotal(int best, int total, bool unlocked)
        {
            _game.Run(() =>
            {
                Settings.Best = best;
                Settings.Total = total;
                var shop = ShowSecondMan();

                Assert.Equal(unlocked, shop.GetButton("Select").IsEnabled);
                Assert.Equal(unlocked, shop.Texts.First(f => f.Tag == "UnlockedLabel").CanDraw);
                Assert.Equal(unlocked ? ManMode.Active : ManMode.Inactive, shop.SceneObjects2D.OfType<Man>().Single().Mode);
            });
        }
    }
}
