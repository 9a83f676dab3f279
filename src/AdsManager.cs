/*
 * Decides when ads are shown and shows them, as a Unity component that also takes commands through
 * the manager action system. Start reads the persisted ads flag, sets up AdMob test devices, asks
 * for the first reward-based ad and hooks the banner failure handler. Banner and full-screen
 * requests pass through the same gates: the ads flag and a login count above one. Full-screen ads
 * also need adTimer, which Update advances each frame, to reach a configurable interval. Unity Ads
 * is tried before AdMob, and a finished Unity ad or an AdMob reward event grants the ad reward.
 */
using System;
using UnityEngine;
using Prime31;
using UnityEngine.Advertisements;

namespace lanvarex
{
    public class AdsManager : ManagerBase
    {
        public FlurrySessionManager flurrySessionManager;

        /// <summary>
        /// Overwritten in Start from the "adsEnabled" PlayerPrefs key (default 1), so the inspector
        /// value is replaced at startup; the toggle methods write that key back.
        /// </summary>
        public bool adsEnabled = true;
        public bool useAdmobAds = true;
        public bool useAdmobInterstitials = true;
        public bool useFlurryAds = true;
        public bool useFlurryInterstitials = true;
        public bool useChartboostInterstitials = true;
        public bool chartboostOnLaunch = true;

        public bool useBottomBanners = false;
        public bool useIads = false;
        public bool useIadsInterstitials = false;
        public string AdmobAndroidBannerId;
        public string AdmobAndroidInterstitialId;
        public string AdmobAndroidRewardedId = "ADMOB_ANDROID_REWARDED_AD_UNIT_ID";
        public string AdmobIosBannerId;
        public string AdmobIosInterstitialId;
        public string AdmobIosRewardedId = "ADMOB_IOS_REWARDED_AD_UNIT_ID";
        public bool AdmobEnableTestMode;
        public string[] AdmobTestDevices;

        public string ChartboostAndroidAppId;
        public string ChartboostAndroidAppSignature;
        public string ChartboostIosAppId;
        public string ChartboostIosAppSignature;

        private int adNetworkPriorityLevel = 0;
        private int fullAdNetworkPriorityLevel = 0;

        /// <summary>
        /// Seconds since start or since the last full-screen ad was shown; only a successful show
        /// resets it.
        /// </summary>
        private float adTimer = 0.0f;

        private bool isPad;

        /// <summary>
        /// Pairing the subscription with OnDisable keeps the reward handler attached only while the
        /// component is enabled.
        /// </summary>
        void OnEnable()
        {
            AdMob.rewardBasedAdRewardedUserEvent += rewardBasedAdRewardedUserEvent;
        }

        void OnDisable()
        {
            AdMob.rewardBasedAdRewardedUserEvent -= rewardBasedAdRewardedUserEvent;
        }

        // Use this for initialization
        void Start()
        {

            // A missing key reads as 1, so a fresh install starts with ads on.
            if (PlayerPrefs.GetInt("adsEnabled", 1) == 1)
                adsEnabled = true;
            else
                adsEnabled = false;


            // Applied before the ads-enabled check, so the Flurry bottom-banner setting is passed
            // even when ads are off.
            if (useBottomBanners)
            {
                flurrySessionManager.useBottomBanners(true);
            }

            if (!adsEnabled)
                return;


            // Test devices are set before the first ad request so that request already uses them.
            if (AdmobEnableTestMode)
            {
                AdMob.setTestDevices(AdmobTestDevices);
            }

            if (useAdmobInterstitials)
            {
                AdMob.requestRewardBasedAd(AdmobAndroidRewardedId, AdmobIosRewardedId);
            }

            // These handlers are added in Start; the banner failure one is removed in OnDestroy.
            AdMob.failedToReceiveAdEvent += failedToReceiveAdEvent;
            AdMob.receivedAdEvent += () => {
            };
        }

        void OnDestroy()
        {
            AdMob.failedToReceiveAdEvent -= failedToReceiveAdEvent;
        }

        /// <summary>
        /// Each failure counts up adNetworkPriorityLevel and immediately recreates the same banner
        /// through showBannerAd, so repeated failures keep retrying while ads stay enabled.
        /// </summary>
        private void failedToReceiveAdEvent(string error)
        {
            Debug.Log("AdMob Banner failed to load");
            adNetworkPriorityLevel++;
            AdMob.destroyBanner();
            showBannerAd();
        }

        // Update is called once per frame
        void Update()
        {
            // Time.deltaTime follows Time.timeScale, so the timer does not advance while timeScale
            // is 0.
            adTimer += (Time.deltaTime * 1f);
        }

        #region Ad Methods

        #region Banner Ad Methods
        private AdPosition oldBannerPosition = AdPosition.Bottom;

        /// <summary>
        /// Show the banner ad.
        /// </summary>
        public void showBannerAd()
        {
            if (!adsEnabled)
                return;

            // LoginCount 0 or 1 returns early; banners appear only from the second login on.
            if (PlayerPrefs.GetInt("LoginCount", 0) <= 1) {
                //Do not show ads until after user's first login
                return;
            }
            // The iOS unit id is passed before the Android one; the smart banner sits at the top
            // center.
            AdMob.createBanner(AdmobIosBannerId, AdmobAndroidBannerId, AdMobBanner.smartBanner, AdMobLocation.TopCenter);
        }

        /// <summary>
        /// Remove the banner ad.
        /// </summary>
        public void removeBannerAd()
        {
            AdMob.destroyBanner();
        }
        #endregion

        #region FullScreen Ad methods
        public void showMoreApps()
        {
            Debug.Log("showMoreApps is about to be called...");
        }

        public void showFullScreenAdMenu()
        {
            showFullScreenAd();
        }

        public void showFullScreenAd()
        {
            Debug.Log("[ralriro] showFullScreenAd...");
            if (!adsEnabled)
                return;

            // Same gate as the banner: a LoginCount of at least 2 is required.
            if (PlayerPrefs.GetInt("LoginCount", 0) <= 1)
            {
                //Do not show ads until after user's first login
                return;
            }

            // The interval is stored as a string and defaults to 180 seconds. A stored value that
            // is not a number makes float.Parse throw, so no ad is shown on that call.
            float secondsBetweenAds = float.Parse(PlayerPrefs.GetString("SECONDS_BETWEEN_ADS", "180"));
            Debug.Log("adTimer: " + adTimer.ToString() + " SECONDS_BETWEEN_ADS: " + secondsBetweenAds.ToString());
            // With the default interval, a call after 120 seconds returns here. The timer is not
            // reset, so a later call at 180 seconds or more goes on.
            if (adTimer < secondsBetweenAds)
            {
                Debug.Log("adTimer is less than SECONDS_BETWEEN_ADS");
                return;
            }

            //Try Showing Unity Ads
            if (Advertisement.IsReady())
            {
                Debug.Log("Showing UnityAd");
                var options = new ShowOptions { resultCallback = HandleUnityShowResult };
                Advertisement.Show(options);

                // The timer resets when the show is started, not when the result callback reports.
                adTimer = 0.0f;
            }
            else if (AdMob.isRewardBasedAdReady())         //Try Admob Full Screen Ad
            {
                Debug.Log("Showing AdMob Interstitial");
                AdMob.showRewardBasedAd();
                // The next fallback.
                AdMob.requestRewardBasedAd(AdmobAndroidRewardedId, AdmobIosRewardedId);

                //reset timer
                adTimer = 0.0f;
            }
            else {
                Debug.Log("No ads available to show...");
            }
        }

        /// <summary>
        /// Only a Finished result grants the ad reward; skipped or failed ads grant nothing.
        /// </summary>
        private void HandleUnityShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    CurrencyManager cm = new CurrencyManager();
                    cm.AdReward();
                    break;
                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    break;
                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    break;
            }
        }

        /// <summary>
        /// Raised by AdMob when the user earns a reward-based ad reward; the reported type and
        /// amount are only logged, and the same AdReward call as for Unity Ads is made.
        /// </summary>
        private void rewardBasedAdRewardedUserEvent(string type, float amount)
        {
            CurrencyManager cm = new CurrencyManager();
            cm.AdReward();
            Debug.Log("rewardBasedAdRewardedUserEvent. type: " + type + ", amount: " + amount);
        }
        #endregion
        #endregion

        #region Ad Toggles
        /// <summary>
        /// The new state is written to PlayerPrefs so Start picks it up on the next launch.
        /// </summary>
        private void ToggleAds()
        {
            adsEnabled = !adsEnabled;
            if (adsEnabled == true)
            {
                PlayerPrefs.SetInt("adsEnabled", 1);
            }
            else
            {
                PlayerPrefs.SetInt("adsEnabled", 0);
            }
        }

        private void AdsOff()
        {
            adsEnabled = false;
            PlayerPrefs.SetInt("adsEnabled", 0);
        }

        private void AdsOn()
        {
            adsEnabled = true;
            PlayerPrefs.SetInt("adsEnabled", 1);
        }
        #endregion


        #region Manager Method Overrides

        /// <summary>
        /// The base handler runs first. The casts throw InvalidCastException if action is not an
        /// AdsAction or actionParams is a different ActionParamsBase type; a null actionParams
        /// passes through.
        /// </summary>
        public override void PerformAction(object action, ActionParamsBase actionParams)
        {
            base.PerformAction(action, actionParams);
            PerformAction((AdsAction)action, (AdsParams)actionParams);
        }

        void PerformAction(AdsAction action, AdsParams actionParams)
        {
            // AdsAction values not listed here do nothing.
            switch (action)
            {

                case AdsAction.Toggle:
                    ToggleAds();
                    break;
                case AdsAction.AdsOff:
                    AdsOff();
                    break;
                case AdsAction.AdsOn:
                    AdsOn();
                    break;
                case AdsAction.ShowFullscreen:
                    showFullScreenAd();
                    break;
                case AdsAction.BannerAdOn:
                    showBannerAd();
                    break;
                case AdsAction.BannerAdOff:
                    removeBannerAd();
                    break;
            }
        }

        /// <summary>
        /// Reports AdsAction as the enum type that PerformAction casts incoming actions to.
        /// </summary>
        public override Type GetActionType()
        {
            return typeof(AdsAction);
        }

        #endregion


    }

    public class AdsParams : ActionParamsBase
    {
        public int NumberStat { get; set; }
    }
}
