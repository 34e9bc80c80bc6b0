// Stand-in for the parts of Mono.Android that the game calls (Android.*, Java.Lang.Exception).
// Android cannot run here: the activity runs its lifecycle when the host launches it, views and
// layouts only take what they are given, StartActivity prints the intent that it was handed and
// the connectivity service answers from this machine's network state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        public Context BaseContext => this;

        /// <summary>
        /// Starts the activity as Android does when it is launched; Finish ends it.
        /// </summary>
        public void Launch(Bundle bundle)
        {
            OnCreate(bundle);
        }

        public void Finish()
        {
            // Calls OnDestroy at once here. On Android, Finish only asks the system to close the
            // activity, and the system calls OnDestroy later.
            OnDestroy();
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Empty here, so nothing is shown; Android's SetContentView makes the view the activity's
        /// content.
        /// </summary>
        public void SetContentView(View view)
        {
        }

        public void StartActivity(Intent intent)
        {
            Console.WriteLine("StartActivity: " + intent);
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string ConnectivityService = "connectivity";

        public object GetSystemService(string name)
        {
            // Any other name gives null here, while Android also serves other system services.
            return name == ConnectivityService ? new Android.Net.ConnectivityManager() : null;
        }
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraText = "android.intent.extra.TEXT";
        private readonly string _action;
        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();
        private string _type;

        public Intent(string action)
        {
            _action = action;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent("android.intent.action.CHOOSER");
            chooser._extras["android.intent.extra.TITLE"] = title;
            chooser._extras["android.intent.extra.INTENT"] = target;
            return chooser;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent SetType(string type)
        {
            _type = type;
            return this;
        }

        public override string ToString()
        {
            return "{" + _action + " " + _type + " " + string.Join(", ", _extras.Select(e => e.Key + "=" + e.Value)) + "}";
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { SingleInstance }

    public enum ScreenOrientation { SensorPortrait }

    [Flags]
    public enum ConfigChanges { Orientation = 1, Keyboard = 2, KeyboardHidden = 4, ScreenSize = 8 }
}

namespace Android.Net
{
    public class ConnectivityManager
    {
        /// <summary>
        /// Never null here; Android gives null when there is no active network.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo => new NetworkInfo();
    }

    public class NetworkInfo
    {
        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Views
{
    public class View
    {
        public void Layout(int left, int top, int right, int bottom)
        {
        }
    }

    public class ViewGroup : View
    {
        /// <summary>
        /// Adds nothing here, unlike Android, which attaches the child to the group.
        /// </summary>
        public void AddView(View child)
        {
        }

        public void AddView(View child, LayoutParams layoutParams)
        {
        }

        public class LayoutParams
        {
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
            }
        }
    }
}

namespace Android.Widget
{
    public enum LayoutRules { AlignParentBottom, CenterHorizontal }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public void AddRule(LayoutRules verb)
            {
            }

            public void SetMargins(int left, int top, int right, int bottom)
            {
            }
        }
    }
}

namespace Java.Lang
{
    public class Exception : System.Exception
    {
    }
}
