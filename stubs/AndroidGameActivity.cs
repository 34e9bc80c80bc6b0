// Stand-in for MonoGame Android's AndroidGameActivity: on Android it hosts the game's view; here
// it is a plain activity, since the game opens its own desktop window.
using Android.App;

namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Activity
    {
    }
}
