// Stand-in for the billing library play.billing.v3, whose store cannot be reached here. It
// connects and answers every Buy unpaid: nothing can be bought through it. Only a test's own
// call to MarkOwned makes a product owned; GetPurchases then lists it and ConsumePurchase
// removes it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;

namespace play.billing.v3
{
    public interface IPlayListener
    {
        void Connected();

        void Disconnected();
    }

    public class Purchase
    {
        public string Sku { get; set; }
    }

    public class Inventory
    {
        private readonly Dictionary<string, Purchase> _purchases = new Dictionary<string, Purchase>();

        public IEnumerable<Purchase> Purchases => _purchases.Values;

        public void AddPurchase(Purchase purchase)
        {
            _purchases[purchase.Sku] = purchase;
        }

        internal void RemovePurchase(string sku)
        {
            _purchases.Remove(sku);
        }
    }

    public abstract class Request
    {
    }

    public class Buy : Request
    {
        public Buy(string sku, int requestId, string itemType, string developerPayload)
        {
            Sku = sku;
        }

        public string Sku { get; }
    }

    public class GetPurchases : Request
    {
        public GetPurchases(string itemType, int requestId)
        {
        }
    }

    public class ConsumePurchase : Request
    {
        public ConsumePurchase(Purchase purchase, int requestId)
        {
            Purchase = purchase;
        }

        public Purchase Purchase { get; }
    }

    public class Response
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    public class GetPurchasesResponse : Response
    {
        public IList<Purchase> PurchasedItems { get; set; }
    }

    public class BillingService : IDisposable
    {
        private static readonly HashSet<string> _owned = new HashSet<string>();
        private readonly IPlayListener _listener;

        public BillingService(Context context, IPlayListener listener, string publicKey)
        {
            _listener = listener;
        }

        public bool Connected { get; private set; }

        public Inventory CurrentInventory { get; } = new Inventory();

        /// <summary>
        /// For tests alone: the store now holds the product as bought.
        /// </summary>
        public static void MarkOwned(string sku)
        {
            _owned.Add(sku);
        }

        public Task Connect()
        {
            Connected = true;
            _listener.Connected();
            return Task.CompletedTask;
        }

        public Task<T> SendRequest<T>(Request request) where T : Response
        {
            Response response;
            if (request is Buy buy)
            {
                response = new Response { Message = _owned.Contains(buy.Sku) ? "Item Already Owned: " + buy.Sku : "Unpaid: " + buy.Sku + " was not bought" };
            }
            else if (request is ConsumePurchase consume)
            {
                // This succeeds here even for a product that is not owned, which Google Play
                // refuses as not owned.
                _owned.Remove(consume.Purchase.Sku);
                CurrentInventory.RemovePurchase(consume.Purchase.Sku);
                response = new Response { Success = true, Message = "Consumed: " + consume.Purchase.Sku };
            }
            else
            {
                // Any other request gets this answer, and itemType is ignored.
                response = new GetPurchasesResponse { Success = true, Message = "Purchases: " + _owned.Count, PurchasedItems = _owned.Select(s => new Purchase { Sku = s }).ToList() };
            }
            Console.WriteLine("Billing: " + response.Message);
            return Task.FromResult((T)response);
        }

        public void Dispose()
        {
            Connected = false;
            _listener.Disconnected();
        }
    }
}
