/*
 * Checks that the Menu's sound buttons set mute and store the choice, and that settings are
 * written to and read from a text file.
 */
using System.IO;
using Timberman.Common;
using Timberman.XNAEngine.Sounds;
using Xunit;
using static Timberman.Tests.GameFixture;

namespace Timberman.Tests
{
    [Collection("Game")]
    public class SoundTests
    {
        private readonly GameFixture _game;

        public SoundTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void SoundButtonsMuteAndUnmuteAndSaveTheChoice()
        {
            _game.Run(() =>
            {
                ToMenu();
                Click("SoundOff");
                Assert.True(SoundsProvider.IsMuted);
                Assert.Equal("True", LocalSettings.GetValue("IsMuted"));

                Click("SoundOn");
                Assert.False(SoundsProvider.IsMuted);
                Assert.Equal("False", LocalSettings.GetValue("IsMuted"));
            });
        }

        [Fact]
        public void SettingsAreReadBackFromTheirFile()
        {
            // The fixture points XDG_DATA_HOME at its temporary folder, so the file sits under
            // that folder.
            var file = Path.Combine(_game.SettingsFolder, "Timberman", "settings.txt");
            LocalSettings.SetValue("Total", 123);
            Assert.Contains("Total=123", File.ReadAllLines(file));

            // Rewriting the file by hand must change the value read, so Total is read back from
            // the file.
            File.WriteAllLines(file, new[] { "Total=45" });
            Assert.Equal(45, Settings.Total);
        }
    }
}
