/*
 * Checks the Android-side features through what the ad, billing and activity stubs print: a
 * donation from the Shop button, interstitials after game overs, sharing the best score, and the
 * internet check. The first three tests run on the game thread through the fixture, and Output
 * captures the console during one step.
 */
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using play.billing.v3;
using Timberman.Common;
using Xunit;
using static Timberman.Tests.GameFixture;

namespace Timberman.Tests
{
    [Collection("Game")]
    public class ActivityTests
    {
        private readonly GameFixture _game;

        public ActivityTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void DonationIsAnsweredUnpaidAndAnOwnedOneIsConsumed()
        {
            _game.Run(() =>
            {
                int purchases = 0;
                StoreManager.Purchased += () => purchases++;
                ToMenu();

                Assert.Contains("Unpaid", Output(() => Click("Shop")));
                Assert.Equal(0, purchases);

                BillingService.MarkOwned(StoreManager.PurchaseID);
                // Once the stub holds the product as owned, the Shop click consumes it and raises
                // Purchased once.
                Assert.Contains("Consumed: " + StoreManager.PurchaseID, Output(() => Click("Shop")));
                Assert.Equal(1, purchases);
                // Consuming took it out of the stub's owned set, so the next purchase is unpaid
                // again.
                Assert.Contains("Unpaid", Output(() => Click("Shop")));
            });
        }

        [Fact]
        public void EveryFourthGameOverShowsAnInterstitialAd()
        {
            _game.Run(() =>
            {
                var output = Output(() =>
                {
                    var level = Play();
                    // Any four game overs in a row include exactly one fourth one, so a single ad
                    // is expected whatever count earlier tests in the shared game left.
                    for (int i = 0; i < 4; i++)
                    {
                        DieOfTime(level);
                        Click("Play");
                        StartRound(level);
                    }
                });
                Assert.Single(Regex.Matches(output, "Interstitial ad shown"));
            });
        }

        [Fact]
        public void ShareHandsTheBestScoreToTheShareSheet()
        {
            _game.Run(() =>
            {
                DieOfTime(Play());
                Settings.Best = 12;
                var output = Output(() => Click("Share"));
                Assert.Contains("android.intent.action.SEND text/plain", output);
                Assert.Contains("My best score in Timberman game is 12 ", output);
            });
        }

        [Fact]
        public void InternetCheckAnswersFromThisMachineAfterInit()
        {
            Assert.Equal(NetworkInterface.GetIsNetworkAvailable(), InternetCheker.IsInternetAvailable());
        }
    }
}
