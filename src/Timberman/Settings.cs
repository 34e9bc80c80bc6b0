/*
 * Holds game settings as static members. Audio switches, scores and the chosen man are stored as
 * strings in LocalSettings and parsed on each read, while layout values are constants. The audio
 * setters also push each value into SoundsProvider, and ApplySettings copies all three stored
 * switches into it at once. An unset key reads as a default, which most getters also write back.
 */
using Timberman.Common;
using Timberman.Models.Objects;
using Timberman.XNAEngine.Sounds;

namespace Timberman
{
    public class Settings
    {
        public const int _NumOfRuns = 0;
        public static float _initialSpeed = 40;

        public static bool IsSoundEnabled
        {
            get
            {

                // An unset key is written as true through the setter, which also enables sound in
                // SoundsProvider, and is then read back and parsed.
                if (string.IsNullOrEmpty(LocalSettings.GetValue("IsSoundEnabled")))
                {
                    IsSoundEnabled = true;
                }

                return bool.Parse(LocalSettings.GetValue("IsSoundEnabled"));
            }
            set
            {
                LocalSettings.SetValue("IsSoundEnabled", value);
              
                SoundsProvider.IsSoundEnabled = value;
            }
        }

        public static bool IsMusicEnabled
        {
            get
            {
                if (string.IsNullOrEmpty(LocalSettings.GetValue("IsMusicEnabled")))
                {
                    IsMusicEnabled = true;
                }

                return bool.Parse(LocalSettings.GetValue("IsMusicEnabled"));
            }
            set
            {
                LocalSettings.SetValue("IsMusicEnabled", value);
                SoundsProvider.IsMusicEnabled = value;
            }
        }

        public static bool IsMuted
        { 
            get
            {
                // Unlike the other two switches, an unset key is not written, and the getter
                // returns SoundsProvider's current value as it is.
                if (!string.IsNullOrEmpty(LocalSettings.GetValue("IsMuted")))
                {
                    SoundsProvider.IsMuted = bool.Parse(LocalSettings.GetValue("IsMuted"));
                }

                return SoundsProvider.IsMuted;
            }
            set
            {
                LocalSettings.SetValue("IsMuted", value);

                SoundsProvider.IsMuted = value;
            }
        }

        public static void ApplySettings()
        {
            // Each getter reads storage and writes defaults for unset sound and music keys, so
            // after this call SoundsProvider matches what is stored.
            SoundsProvider.IsSoundEnabled = IsSoundEnabled;
            SoundsProvider.IsMusicEnabled = IsMusicEnabled;
            SoundsProvider.IsMuted = IsMuted;
        }

        public static int NumOfRuns
        {
            get
            {
                // An unset counter is stored as 0 and returns 0, and every int property below
                // follows the same rule. A stored value that is not an integer makes int.Parse
                // throw.
                if (string.IsNullOrEmpty(LocalSettings.GetValue("NumOfRuns")))
                {
                    LocalSettings.SetValue("NumOfRuns", 0);
                    return 0;
                }

                return int.Parse(LocalSettings.GetValue("NumOfRuns"));
            }
            set { LocalSettings.SetValue("NumOfRuns", value); }
        }

        public const float BirdPosition = 352f;

        public const float TreePosition = 790f;

        public const int TreeCount = 6;

        

        /// <summary>
        /// The setter is private, but the backing field _initialSpeed, which starts at 40, is
        /// public.
        /// </summary>
        public static float InitialSpeed { get { return _initialSpeed; } private set { _initialSpeed = value; } }

        /// <summary>
        /// The {0} placeholder receives the score when the text is formatted.
        /// </summary>
        public const string ShareStatus = @"My best score in Timberman game is {0} http://share.example/game #timberman";

        public const int _best = 0;

        public static int Best
        {
            get
            {
                if (string.IsNullOrEmpty(LocalSettings.GetValue("Best")))
                {
                    LocalSettings.SetValue("Best", 0);
                    return 0;
                }

                return int.Parse(LocalSettings.GetValue("Best"));
            }
            set { LocalSettings.SetValue("Best", value); }
        }

        public const int _total = 0;

        public static int Total
        {
            get
            {
                if (string.IsNullOrEmpty(LocalSettings.GetValue("Total")))
                {
                    LocalSettings.SetValue("Total", 0);
                    return 0;
                }

                return int.Parse(LocalSettings.GetValue("Total"));
            }
            set { LocalSettings.SetValue("Total", value); }
        }

        public const int _activeMan = 0;

        /// <summary>
        /// Holds the chosen man's ID, which ShopScene's Select button writes together with
        /// Timberman.
        /// </summary>
        public static int ActiveMan
        {
            get
            {
                if (string.IsNullOrEmpty(LocalSettings.GetValue("ActiveMan")))
                {
                    LocalSettings.SetValue("ActiveMan", 0);
                    return 0;
                }

                return int.Parse(LocalSettings.GetValue("ActiveMan"));
            }
            set { LocalSettings.SetValue("ActiveMan", value); }
        }

        /// <summary>
        /// Not persisted, so it stays null until assigned; only ActiveMan is kept in LocalSettings.
        /// </summary>
        public static Man Timberman { get; set; }
    }
}
