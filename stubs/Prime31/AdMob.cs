// Stand-in for Prime31's AdMob plug-in (AdMob and its enums): reports each ad it is asked to show on standard output and keeps a list.
using System;
using System.Collections.Generic;
using ServiceStandIns;
using UnityEngine;

namespace Prime31
{
	public enum AdMobBanner { phone_320x50, tablet_300x250, tablet_468x60, tablet_728x90, smartBanner }

	public enum AdMobLocation { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }

	public enum AdPosition { Top, Bottom }

	public static class AdMob
	{
		public static event Action receivedAdEvent;
		public static event Action<string> failedToReceiveAdEvent;
		public static event Action<string, float> rewardBasedAdRewardedUserEvent;

		// Every ad shown so far, as reported.
		public static readonly List<string> ShownAds = new List<string>();

		public static bool BannerShowing { get; private set; }

		static bool rewardedReady;

		public static void setTestDevices(string[] testDevices) { }

		public static void createBanner(string iosAdUnitId, string androidAdUnitId, AdMobBanner type, AdMobLocation placement)
		{
			if (BannerShowing) destroyBanner();
			BannerShowing = true;
			Report("banner " + type + " at " + placement);
			LaterFrame.Run(() => { if (BannerShowing) receivedAdEvent?.Invoke(); });
		}

		public static void destroyBanner()
		{
			if (!BannerShowing) return;
			BannerShowing = false;
			Console.WriteLine("[ads] banner removed");
		}

		// A requested ad is ready to show.
		public static void requestRewardBasedAd(string androidAdUnitId, string iosAdUnitId)
		{
			rewardedReady = true;
		}

		public static bool isRewardBasedAdReady() { return rewardedReady; }

		public static void showRewardBasedAd()
		{
			if (!rewardedReady) return;
			rewardedReady = false;
			Report("rewarded full-screen ad");
			LaterFrame.Run(() => rewardBasedAdRewardedUserEvent?.Invoke("reward", 1f));
		}

		static void Report(string ad)
		{
			ShownAds.Add(ad);
			Console.WriteLine("[ads] " + ad);
		}
	}
}
