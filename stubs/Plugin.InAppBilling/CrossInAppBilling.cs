// Stand-in for Plugin.InAppBilling (not served by any registry). There is no app store here:
// the billing service answers unpaid. It holds no purchases, and a purchase does not go through.
// Only a test's own call to SetPurchasesForTest may give it purchases.
namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase, Subscription }

    public enum PurchaseState { Unknown, Purchased, Canceled, Refunded, Failed, Deferred, PaymentPending, Restored }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
        public bool IsAcknowledged { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(string message) : base(message) { }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases = true);
        Task DisconnectAsync();
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<bool> AcknowledgePurchaseAsync(string purchaseToken);
    }

    public class CrossInAppBilling : IInAppBilling
    {
        public static IInAppBilling Current { get; } = new CrossInAppBilling();

        static List<InAppBillingPurchase> purchases = new List<InAppBillingPurchase>();

        /// <summary>For tests only: the purchases the store reports from now on.</summary>
        public static void SetPurchasesForTest(IEnumerable<InAppBillingPurchase> owned) => purchases = owned.ToList();

        public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType) =>
            throw new InAppBillingPurchaseException("No app store on this machine: the purchase of " + productId + " did not go through.");

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult<IEnumerable<InAppBillingPurchase>>(purchases.ToArray());

        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken)
        {
            foreach (var p in purchases.Where(p => p.PurchaseToken == purchaseToken)) p.IsAcknowledged = true;
            return Task.FromResult(true);
        }
    }
}
