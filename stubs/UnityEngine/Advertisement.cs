// Stand-in for the Unity Ads service: no network and no real ads; Show prints a line and counts.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool initialized;

        public static int shown;

        public static bool isSupported => true;
        public static void Initialize(string gameId, bool testMode) => initialized = true;
        public static bool IsReady() => initialized;
        public static bool IsReady(string placementId) => initialized;

        public static void Show()
        {
            shown++;
            Debug.Log("Ad shown");
        }
    }
}
