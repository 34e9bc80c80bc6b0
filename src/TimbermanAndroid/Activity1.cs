/*
 * Hosts the game in one Android activity, adds a banner ad on top of it, and handles the shared
 * code's events. Purchase and fulfillment requests go to a Google Play billing service, ad
 * requests load an interstitial, and share requests open a chooser. Handlers are attached in
 * OnCreate and removed in OnDestroy. The billing service is created lazily by whichever path runs
 * first and is then reused.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using Microsoft.Xna.Framework;

using play.billing.v3;
using Timberman.Common;

using Com.Google.Ads;


namespace TimbermanAndroid
{
    /// <summary>
    /// Because the activity uses SingleInstance and handles orientation, keyboard and screen-size
    /// changes itself, those changes do not recreate it, so the game and event subscriptions
    /// survive rotation.
    /// </summary>
    [Activity(Label = "Lana Lumberjack"
            , MainLauncher = true
            , Icon = "@drawable/icon"
            , Theme = "@style/Theme.Splash"
            , AlwaysRetainTaskState = true
            , LaunchMode = LaunchMode.SingleInstance
            , ScreenOrientation = ScreenOrientation.SensorPortrait
            , ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class Activity1 : AndroidGameActivity, IPlayListener
    {
        private BillingService _service;
        private AdView _adView;
        private InterstitialAd _interstitial;

        RelativeLayout.LayoutParams _adViewLayoutParams;
        /// <summary>
        /// Purchase, inventory and consume requests all take their ids from this one counter.
        /// </summary>
        int _requestId = 1;
        string _sig = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            StoreManager.PurchaseRequired += StoreManager_PurchaseRequired;
            StoreManager.FullfilmentRequired += StoreManager_FullfilmentRequired;
            NavTasks.OnAdRequest += NavTasks_OnAdRequest;
            NavTasks.OnShareStatus += NavTasks_OnShareStatus;
            InternetCheker.Init(this);
            _interstitial = new InterstitialAd(this, "YOUR_INTERSTITIAL_AD_UNIT_ID");
            _interstitial.ReceiveAd += _interstitial_ReceiveAd;
            _interstitial.PresentScreen += OnPresentScreen;

            _adView = new AdView(this, AdSize.Banner, "YOUR_BANNER_AD_UNIT_ID");

            var layout = new RelativeLayout(this.BaseContext);

            var g = new Timberman.Game1();

            // The game's drawing surface is added first, so the banner added later is drawn above
            // it.
            layout.AddView((View)g.Services.GetService(typeof(View)));
            
            SetContentView(layout);

            g.Run();

            _adView.Layout(0, 0, 0, 1);
            _adViewLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // The wrap-content banner is anchored to the bottom edge, centered horizontally, and
            // given a 90-pixel right margin.
            _adViewLayoutParams.AddRule(LayoutRules.AlignParentBottom);
            _adViewLayoutParams.AddRule(LayoutRules.CenterHorizontal);
            _adViewLayoutParams.SetMargins(0, 0, 90, 0);
            layout.AddView(_adView, _adViewLayoutParams);
            _adView.LoadAd(new AdRequest());

          
            // Runs without being awaited, so OnCreate returns while the billing connection is
            // still being made.
            InitPurchases();
            
        }

        /// <summary>
        /// Creates and connects billing if needed, then sends a Buy request with a fresh id. A
        /// response that succeeds or whose message contains "Already Owned" calls
        /// StoreManager.OnPurchase. Java exceptions are caught and ignored, so in that case the
        /// game gets no call.
        /// </summary>
        private async void StoreManager_PurchaseRequired(string product)
        {
            if (_service == null)
            {
                _service = new BillingService(this, this, this._sig);
            }
            if (!_service.Connected)
                await _service.Connect();
            try
            {
                Buy pch = new Buy(product, _requestId++, "inapp", "");

                // ConfigureAwait(false) lets the rest of the method continue off the UI thread, so
                // OnPurchase handlers may run on a background thread.
                Response result = await _service.SendRequest<Response>(pch).ConfigureAwait(false);

                var r = result;
                if (r.Success)
                    StoreManager.OnPurchase();
                else if (r.Message.Contains("Already Owned"))
                    StoreManager.OnPurchase();


            }
            catch (Java.Lang.Exception ex) { }
        }

        /// <summary>
        /// Handles a consumable item. It fetches the owned in-app purchases, adds them to the
        /// service inventory, and consumes the first one whose SKU matches so that it can be bought
        /// again. If nothing matches, no consume request is sent.
        /// </summary>
        async void StoreManager_FullfilmentRequired(string product)
        {
            if (_service == null)
            {
                _service = new BillingService(this, this, this._sig);
            }
            if (!_service.Connected)
                await _service.Connect();

            //A consumable single item IAP:
            try
            {
                var inventory = await _service.SendRequest<GetPurchasesResponse>(new GetPurchases("inapp", _requestId++));

                if (inventory.PurchasedItems != null && inventory.PurchasedItems.Any())
                {
                    foreach (var item in inventory.PurchasedItems)
                        _service.CurrentInventory.AddPurchase(item);
                }

                var purchase = _service.CurrentInventory.Purchases.Where(p => p.Sku == product).FirstOrDefault();
                if (purchase != null)
                {
                    ConsumePurchase consume = new ConsumePurchase(purchase, _requestId++);
                    await _service.SendRequest<Response>(consume);
                }
            }
            catch (Java.Lang.Exception ex) 
            { }
        }

        async void InitPurchases()
        {
            if (_service == null)
            {
                _service = new BillingService(this, this, this._sig);
            }
            if (!_service.Connected)
                await _service.Connect();
        }

        #region IPlayListener
        public void Connected()
        {
        }
        public void Disconnected()
        {
        }
        #endregion IPlayListener


        /// <summary>
        /// The events are static, so without unsubscribing they would keep this activity reachable
        /// and call its handlers after it is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            StoreManager.PurchaseRequired -= StoreManager_PurchaseRequired;
            StoreManager.FullfilmentRequired -= StoreManager_FullfilmentRequired;
            NavTasks.OnAdRequest -= NavTasks_OnAdRequest;
            NavTasks.OnShareStatus -= NavTasks_OnShareStatus;
            if (_service != null)
                _service.Dispose();
            base.OnDestroy();
        }

        void NavTasks_OnAdRequest()
        {
            _interstitial.LoadAd(new AdRequest());
        }

        void OnPresentScreen(object sender, PresentScreenEventArgs e)
        {
        }

        /// <summary>
        /// The interstitial is shown as soon as it loads, so each ad request leads to a full-screen
        /// ad once one arrives.
        /// </summary>
        void _interstitial_ReceiveAd(object sender, ReceiveAdEventArgs e)
        {
            _interstitial.Show();
        }

        /// <summary>
        /// Sends the status as plain text through a chooser titled "Share", so the user picks the
        /// target app.
        /// </summary>
        void NavTasks_OnShareStatus(string status)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraText, status);
            StartActivity(Intent.CreateChooser(intent, "Share"));
        }

    }
}
