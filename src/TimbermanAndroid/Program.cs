using Android.OS;

namespace TimbermanAndroid
{
    /// <summary>
    /// Does what Android does when it launches the main activity: creates Activity1 and runs its
    /// lifecycle, which ends once the game has ended.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var activity = new Activity1();
            activity.Launch(new Bundle());
            activity.Finish();
        }
    }
}
