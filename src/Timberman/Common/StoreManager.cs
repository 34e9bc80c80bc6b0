/*
 * Connects shared game code to platform billing. Purchase and fulfillment requests go out as
 * events, a finished purchase comes back through OnPurchase, and ownership is read from local
 * settings.
 */
using System;
using System.Collections.Generic;


namespace Timberman.Common
{
    public static class StoreManager
    {
        public const string PurchaseID = "com.dravolix.lana.donate";
        public static event Action Purchased;
        public static event Action<string> PurchaseRequired;
        public static event Action<string> FullfilmentRequired;


        public static void Init(List<string> products)
        {
        }

        public static bool IsProductAvailable(string product)
        {
            // A product counts as owned only when the setting "Product_" plus its id is non-empty
            // and parses as true; a non-boolean value makes Boolean.Parse throw.
            return (!String.IsNullOrEmpty(LocalSettings.GetValue("Product_" + product)) && Boolean.Parse(LocalSettings.GetValue("Product_" + product)));
        }

        public static bool BuyLicense(string product)
        {
            if (PurchaseRequired != null)
                PurchaseRequired(product);
            // Returns true once the handlers have been called, before any purchase result is
            // known.
            return true;
        }

        public static bool IsAdVisible()
        {
            return true;
        }

        public static void ReportProductFulfillment(string product)
        {
            if (FullfilmentRequired != null)
                FullfilmentRequired(product);
        }

        public static void OnPurchase()
        {
            if(Purchased != null)
                Purchased();
        }

    }
}
