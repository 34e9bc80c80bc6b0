/*
 * Plays rounds in the level scene through the fixture helpers and checks scoring, losing to a
 * branch, how branches are laid out, the level label and dying of time. All tests share one game,
 * so they set Best or Score themselves wherever the outcome depends on it.
 */
using System.Linq;
using Timberman.Models.Objects;
using Xunit;
using static Timberman.Tests.GameFixture;

namespace Timberman.Tests
{
    [Collection("Game")]
    public class RoundTests
    {
        private readonly GameFixture _game;

        public RoundTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void ChopsRaiseTheScoreAndABranchOnTheMansSideEndsTheRoundWithBestSaved()
        {
            _game.Run(() =>
            {
                // A best of zero lets any score of this round become the new best.
                Settings.Best = 0;
                var level = Play();
                var score = level.Score;
                for (int i = 0; i < 3; i++)
                    Chop(SafeSide(level));
                Assert.Equal(score + 3, level.Score);

                // Trees[1] is the segment that drops next. Safe chops go on until it carries a
                // branch, so the chop on that side ends the round.
                while (level.Trees[1].Side == TreeSide.none)
                    Chop(SafeSide(level));
                Chop(level.Trees[1].Side);

                Assert.Equal(GameMode.GameOver, level.Mode);
                Assert.Equal(ManMode.Rip, Settings.Timberman.Mode);
                Assert.Equal(level.Score, Settings.Best);
            });
        }

        [Fact]
        public void BranchesNeverFaceEachOtherOnAdjacentSegmentsNorLeaveTwoBareInARow()
        {
            _game.Run(() =>
            {
                var level = Play();
                for (int i = 0; i < 100; i++)
                {
                    level.Restart();
                    Frames(1);
                    var sides = level.Trees.Select(f => f.Side).ToList();
                    Assert.Equal(6, sides.Count);
                    // Neighbours may not both be bare, nor carry branches on opposite sides:
                    // left,left and left,none pass, while left,right and none,none fail.
                    for (int k = 1; k < sides.Count; k++)
                    {
                        Assert.False(sides[k] == TreeSide.none && sides[k - 1] == TreeSide.none, string.Join(",", sides));
                        Assert.False(sides[k] != TreeSide.none && sides[k - 1] != TreeSide.none && sides[k] != sides[k - 1], string.Join(",", sides));
                    }
                }
            });
        }

        [Fact]
        public void LevelGoesUpEvery20Chops()
        {
            _game.Run(() =>
            {
                var level = Play();
                var label = level.Texts.First(f => f.Tag == "LevelLabel");
                // A score of 19 hides the label, 20 shows 2 and 40 shows 3. After 200 frames,
                // about 3.3 seconds at 60 fps, the label hides again.
                level.Score = 19;
                Assert.False(label.CanDraw);
                level.Score = 20;
                Assert.True(label.CanDraw);
                Assert.Equal("2", label.Text);
                level.Score = 40;
                Assert.Equal("3", label.Text);
                Frames(200);
                Assert.False(label.CanDraw);
            });
        }

        [Fact]
        public void AnEmptyTimeBarKillsTheManAndPlayRestartsWithoutChopping()
        {
            _game.Run(() =>
            {
                var level = Play();
                DieOfTime(level);
                Assert.Equal(ManMode.Rip, Settings.Timberman.Mode);

                // Play restarts the same level object at Start without a chop: the score is 0 and
                // the man is active again.
                Click("Play");

                Assert.Equal(GameMode.Start, level.Mode);
                Assert.Equal(0, level.Score);
                Assert.Equal(ManMode.Active, Settings.Timberman.Mode);
            });
        }
    }
}
