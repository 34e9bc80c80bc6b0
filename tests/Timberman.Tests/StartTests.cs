/*
 * Checks that the game came up on the Menu, as recorded when the fixture started, and loaded the
 * scenes Menu, GameLevel and Shop in that order.
 */
using System.Linq;
using Timberman.Scenes;
using Timberman.XNAEngine;
using Xunit;

namespace Timberman.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        private readonly GameFixture _game;

        public StartTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void GameStartsOnTheMenuWithTheScenesOfScenesXml()
        {
            Assert.IsType<MenuScene>(_game.StartedOn);
            Assert.Equal(new[] { "Menu", "GameLevel", "Shop" }, SceneManager.GameScenes.Select(f => f.SceneName));
        }
    }
}
