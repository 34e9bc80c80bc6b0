using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Timberman.XNAEngine.Sounds
{
    /// <summary>
    /// Sounds from Content/Sounds/&lt;name&gt;.wav and songs from Content/Songs/&lt;name&gt;.ogg.
    /// Muting stops the song and silences the sounds; unmuting plays the song again.
    /// </summary>
    public static class SoundsProvider
    {
        private static readonly Dictionary<string, SoundEffect> _sounds = new Dictionary<string, SoundEffect>();
        private static readonly Dictionary<string, Song> _songs = new Dictionary<string, Song>();
        private static string _currentSong;
        private static bool _isMuted;

        public static bool IsSoundEnabled { get; set; } = true;

        public static bool IsMusicEnabled { get; set; } = true;

        public static bool IsMuted
        {
            get => _isMuted;
            set
            {
                if (_isMuted == value)
                    return;
                _isMuted = value;
                if (value)
                    MediaPlayer.Stop();
                else if (_currentSong != null)
                    PlaySong(_currentSong);
            }
        }

        public static void AddSound(string name)
        {
            _sounds[name] = SceneManager.RenderContext.GlobalContentManager.Load<SoundEffect>("Sounds/" + name);
        }

        public static void AddSong(string name)
        {
            _songs[name] = SceneManager.RenderContext.GlobalContentManager.Load<Song>("Songs/" + name);
        }

        public static void PlaySound(string name)
        {
            if (IsSoundEnabled && !IsMuted)
                _sounds[name].Play();
        }

        /// <summary>
        /// Plays the song in a loop, or keeps it for later while music is off or muted.
        /// </summary>
        public static void PlaySong(string name)
        {
            _currentSong = name;
            if (IsMusicEnabled && !IsMuted)
            {
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Play(_songs[name]);
            }
        }
    }
}
