using UnityEngine;
using UnityEngine.Advertisements;

namespace monetization
{
    /// <summary>
    /// The rewarded video ads of the ads network. PlatformUtils shows one when no other network
    /// has an ad ready and hears the outcome through AdsManager.OnAdHandleResult.
    /// </summary>
    public class AdsController : MonoBehaviour
    {
        [SerializeField] private string gameId = "YOUR_UNITY_ADS_GAME_ID";
        [SerializeField] private string placementId = "rewardedVideo";
        [SerializeField] private bool testMode = true;

        /// <summary>
        /// Made with the component, so PlatformUtils can subscribe from its OnEnable even when
        /// that runs before this Awake.
        /// </summary>
        private AdsManager adsManager = new AdsManager();

        public AdsManager AdsManager
        {
            get { return adsManager; }
        }

        void Awake()
        {
            Advertisement.Initialize(gameId, testMode);
        }

        public void ShowAd()
        {
            adsManager.ShowAd(placementId);
        }
    }

    /// <summary>
    /// Shows an ad and reports how it ended.
    /// </summary>
    public class AdsManager
    {
        public delegate void AdHandleResult(ShowResult result);

        public event AdHandleResult OnAdHandleResult;

        /// <summary>
        /// An ad that is not ready reports Failed at once.
        /// </summary>
        public void ShowAd(string placementId)
        {
            if (!Advertisement.IsReady(placementId))
            {
                Debug.Log("Ad not ready: " + placementId);
                HandleShowResult(ShowResult.Failed);
                return;
            }

            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(placementId, options);
        }

        private void HandleShowResult(ShowResult result)
        {
            if (OnAdHandleResult != null)
            {
                OnAdHandleResult(result);
            }
        }
    }
}
