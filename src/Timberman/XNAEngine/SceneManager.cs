using System.Collections.Generic;
using System.Linq;

namespace Timberman.XNAEngine
{
    /// <summary>
    /// Holds the registered scenes and the active one; every switch remembers the scene left, so
    /// NavigateBack can return to it.
    /// </summary>
    public static class SceneManager
    {
        private static readonly List<GameScene> _gameScenes = new List<GameScene>();
        private static readonly Stack<GameScene> _history = new Stack<GameScene>();

        public static RenderContext RenderContext { get; set; }

        public static IEnumerable<GameScene> GameScenes => _gameScenes;

        public static GameScene ActiveScene { get; private set; }

        public static void AddGameScene(GameScene gameScene)
        {
            _gameScenes.Add(gameScene);
        }

        /// <summary>
        /// Only SceneTranslationModes.None is used: the scene switches at once.
        /// </summary>
        public static void SetActiveScene(string name, SceneTranslationModes translationMode, float duration)
        {
            if (ActiveScene != null)
                _history.Push(ActiveScene);
            Switch(_gameScenes.First(f => f.SceneName == name));
        }

        /// <summary>
        /// Returns to the scene left last; false when there is none.
        /// </summary>
        public static bool NavigateBack()
        {
            if (_history.Count == 0)
                return false;
            Switch(_history.Pop());
            return true;
        }

        public static void Update(RenderContext renderContext)
        {
            ActiveScene?.Update(renderContext);
        }

        public static void Draw(RenderContext renderContext)
        {
            ActiveScene?.Draw(renderContext);
        }

        private static void Switch(GameScene gameScene)
        {
            ActiveScene?.Deactivated();
            ActiveScene = gameScene;
            ActiveScene.Activated();
        }
    }
}
