// Stand-in for the rewarded-video ad helper. There is no ad network here: no video is ready until
// the host makes one ready with SetReady, and ShowAd uses it up and reports a finished view.
using System;
using System.Collections.Generic;

public static class UnityAdsHelper
{
	public static string IdRewardedVideoZone = "rewardedVideoZone";
	private static readonly HashSet<string> ready = new HashSet<string>();

	public static void SetReady(string zoneId)
	{
		ready.Add(zoneId);
	}

	internal static void Reset()
	{
		ready.Clear();
	}

	public static bool IsReady(string zoneId)
	{
		return ready.Contains(zoneId);
	}

	public static void ShowAd(string zoneId, Action onFinished)
	{
		if (!ready.Remove(zoneId)) return;
		if (onFinished != null) onFinished();
	}
}
