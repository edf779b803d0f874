// Stand-in for Unity Ads (UnityEngine.Monetization); the service is not on this machine.
namespace UnityEngine.Monetization
{
    public enum ShowResult { Failed, Skipped, Finished }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public static class Monetization
    {
        public static ShowResult NextResult = ShowResult.Finished;
        static bool initialized;

        public static void Initialize(string gameId, bool testMode) => initialized = true;
        /// <summary>
        /// In this stub, IsReady is true once Initialize runs, unlike Unity Ads, which waits for
        /// the placement.
        /// </summary>
        public static bool IsReady(string placementId) => initialized;
        public static PlacementContent GetPlacementContent(string placementId) => new ShowAdPlacementContent();
    }

    public class PlacementContent { }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(ShowAdFinishCallback callback)
        {
            var result = Monetization.NextResult;
            Monetization.NextResult = ShowResult.Finished;
            if (result != ShowResult.Failed) Host.Print("ad: unity");
            AdPlayback.Run(() => callback?.Invoke(result));
        }
    }
}
