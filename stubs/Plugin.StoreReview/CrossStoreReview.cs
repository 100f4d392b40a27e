// Stand-in for Plugin.StoreReview (not served by any registry): there is no app store here,
// so each call says on the console which store page it would open.
namespace Plugin.StoreReview
{
    public interface IStoreReview
    {
        void OpenStoreListing(string appId);
        void OpenStoreReviewPage(string appId);
    }

    public class CrossStoreReview : IStoreReview
    {
        public static bool IsSupported => true;
        public static IStoreReview Current { get; } = new CrossStoreReview();

        public void OpenStoreListing(string appId) => Console.WriteLine("[store] would open the store listing of " + appId);

        public void OpenStoreReviewPage(string appId) => Console.WriteLine("[store] would open the review page of " + appId);
    }
}
