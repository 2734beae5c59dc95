// Stand-in for the cloud analytics service: a local replacement that writes each event as one
// line, "analytics NAME key=value ...", to UnityAnalytics.Output (the host's output by default).
// It answers Ok once the SDK was started and NotInitialized before; an event that cannot be
// written is not sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Cloud.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		NotInitialized,
		SendFailed
	}

	public static class UnityAnalytics
	{
		private static string appId;
		public static TextWriter Output;

		public static void StartSDK(string appIdentifier)
		{
			appId = appIdentifier;
		}

		internal static void Reset()
		{
			appId = null;
			Output = null;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (appId == null) return AnalyticsResult.NotInitialized;
			var line = new StringBuilder("analytics " + customEventName);
			foreach (var pair in eventData) line.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
			try
			{
				(Output ?? Host.Out).WriteLine(line.ToString());
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException)
			{
				return AnalyticsResult.SendFailed;
			}
			return AnalyticsResult.Ok;
		}
	}
}
