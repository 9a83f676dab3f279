// Stand-in for Unity Ads (UnityEngine.Advertisements): reports each ad it is asked to show on standard output and keeps a list; the next ad is loaded as soon as one is shown.
using System;
using System.Collections.Generic;
using ServiceStandIns;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
		public string gamerSid { get; set; }
	}

	public static class Advertisement
	{
		// Every ad shown so far, as reported.
		public static readonly List<string> ShownAds = new List<string>();

		// Ads start with the game (the project's Ads service setting), so an ad is loaded from the start.
		public static bool isInitialized { get { return true; } }
		public static bool isSupported { get { return true; } }
		public static bool isShowing { get; private set; }

		public static bool IsReady(string placementId = null)
		{
			return !isShowing;
		}

		public static void Show(ShowOptions showOptions = null)
		{
			Show(null, showOptions);
		}

		public static void Show(string placementId, ShowOptions showOptions = null)
		{
			if (!IsReady(placementId))
			{
				showOptions?.resultCallback?.Invoke(ShowResult.Failed);
				return;
			}
			isShowing = true;
			string ad = "video ad" + (placementId == null ? "" : " " + placementId);
			ShownAds.Add(ad);
			Console.WriteLine("[ads] " + ad);
			LaterFrame.Run(() =>
			{
				isShowing = false;
				showOptions?.resultCallback?.Invoke(ShowResult.Finished);
			});
		}
	}
}
