namespace Timberman.XNAEngine
{
    /// <summary>
    /// A touchable sprite named by its Action; a disabled button takes no tap.
    /// </summary>
    public class GameButton : GameSpriteTouchable
    {
        public GameButton(string assetFile)
            : base(assetFile)
        {
        }

        public string Action { get; set; }

        public bool IsEnabled { get; set; } = true;

        protected override bool IsTouchEnabled => IsEnabled;
    }
}
