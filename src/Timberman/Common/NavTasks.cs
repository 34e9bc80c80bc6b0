/*
 * Lets shared game code ask the platform layer for navigation, app rating, sharing, ads and a name
 * check by raising static events. Each method raises its event only when a handler is subscribed,
 * so with none attached the call does nothing.
 */
using System;
namespace Timberman.Common
{
    public static class NavTasks
    {
        /// <summary>
        /// Static events keep their subscribers until those handlers are removed, so a subscriber
        /// must unsubscribe when it goes away.
        /// </summary>
        public static event Action<string> OnNavigateTo;

        public static event Action<string> OnShowMyApps;

        public static event Action OnRateApp;

        public static event Action OnAdRequest;

        public static event Action<string> OnShareStatus;

        public static event Action OnNameCheck; 

        public static void ShowMyApps(string search)
        {
            if (OnShowMyApps != null)
                OnShowMyApps(search);
            
        }

        public static void RateThisApp()
        {
            if(OnRateApp != null)
                OnRateApp();
        }

        public static void NavigateTo(string uri)
        {
            if (OnNavigateTo != null)
                OnNavigateTo(uri);

        }

        public static void SendEmail(string address, string subject)
        {
         
        }

        public static void ShareStatus(string sharedContent)
        {
            if (OnShareStatus != null)
                OnShareStatus(sharedContent);
        }

        /// <summary>
        /// In the Android activity, this event starts loading an interstitial ad.
        /// </summary>
        public static void ShowAdMobI()
        {
            if (OnAdRequest != null)
                OnAdRequest();
        }

        public static void CheckName()
        {

            if (OnNameCheck != null)
                OnNameCheck();

        }
    }
}
