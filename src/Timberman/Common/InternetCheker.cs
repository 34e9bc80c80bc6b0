/*
 * Reports whether the device has a connected active network, using the Android context that Init
 * stores; Init must run before IsInternetAvailable.
 */
using Android.Content;
using Android.Net;
using System;

namespace Timberman.Common
{
    public static class InternetCheker
    {
        private static Context _androidContext;

        public static void Init(Context context)
        {
            _androidContext = context;
        }

        public static bool IsInternetAvailable()
        {
            // Any exception, including one from a context that was never set, makes the check
            // return false.
            try
            {
                var conMgr = (ConnectivityManager)_androidContext.GetSystemService(Context.ConnectivityService);
             
                var netInfo = conMgr.ActiveNetworkInfo;
                if (netInfo != null && netInfo.IsConnected)
                    return true;
               
            }
            catch (Exception)
            {}
            
            
            return false;
        }
      
    }
}
