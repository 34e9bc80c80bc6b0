// Stand-in for the ad library Com.Google.Ads, which cannot be reached here: the interstitial
// raises ReceiveAd when it is loaded and PresentScreen when it is shown, and prints that it was
// shown; the banner only takes what it is given.
using System;
using Android.Content;
using Android.Views;

namespace Com.Google.Ads
{
    public class AdRequest
    {
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class ReceiveAdEventArgs : EventArgs
    {
    }

    public class PresentScreenEventArgs : EventArgs
    {
    }

    public class AdView : View
    {
        public AdView(Context context, AdSize size, string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
        }
    }

    public class InterstitialAd
    {
        private readonly string _adUnitId;

        public InterstitialAd(Context context, string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public event EventHandler<ReceiveAdEventArgs> ReceiveAd;

        public event EventHandler<PresentScreenEventArgs> PresentScreen;

        public void LoadAd(AdRequest request)
        {
            ReceiveAd?.Invoke(this, new ReceiveAdEventArgs());
        }

        public void Show()
        {
            PresentScreen?.Invoke(this, new PresentScreenEventArgs());
            Console.WriteLine("Interstitial ad shown: " + _adUnitId);
        }
    }
}
