/*
 * Reports this device and product to Unity Analytics once per install. Start launches the SDK and
 * schedules two coroutines, one at 5 seconds for a "Device" custom event with hardware and OS
 * fields, and one at 10 seconds for a "Product" event with the inspector-set name and version.
 * Each coroutine sets its PlayerPrefs flag to 1 only when CustomEvent returns Ok, so a failed send
 * is tried again on the next launch.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour
{
	public string ProductName;
	public string ProductVersion;

	/// <summary>
	/// PlayerPrefs keys whose value 1 marks an event as already sent; GetInt returns 0 for a
	/// missing key, so a fresh install sends both events.
	/// </summary>
	private static string SYSTEM_INFO_NAME = "DZO_SI_CHECK1";
	private static string PRODUCT_INFO_NAME = "DZO_PI_CHECK1";

	private void Start ()
	{
		UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_APP_ID");
			
		StartCoroutine(SendSystemInfo(5.0f));
		StartCoroutine(SendProductInfo(10.0f));
	}

	private IEnumerator SendSystemInfo( float waitSec )
	{
		yield return new WaitForSeconds (waitSec);
		if (PlayerPrefs.GetInt (SYSTEM_INFO_NAME) != 1)
		{
			Dictionary< string, object > systemInfo = new Dictionary< string, object > ();
			systemInfo.Add ("deviceModel", SystemInfo.deviceModel);
			systemInfo.Add ("deviceName", SystemInfo.deviceName);
			systemInfo.Add ("deviceUniqueIdentifier", SystemInfo.deviceUniqueIdentifier);
			systemInfo.Add ("graphicsDeviceName", SystemInfo.graphicsDeviceName);
			systemInfo.Add ("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
			systemInfo.Add ("graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion);
			systemInfo.Add ("operatingSystem", SystemInfo.operatingSystem);

			if (UnityAnalytics.CustomEvent ("Device", systemInfo) == AnalyticsResult.Ok) {
				PlayerPrefs.SetInt (SYSTEM_INFO_NAME, 1);
			}

		}
	}

	private IEnumerator SendProductInfo( float waitSec )
	{
		yield return new WaitForSeconds (waitSec);
		// The key has the version appended, so each new ProductVersion reports once even after an
		// earlier version was reported.
		if (PlayerPrefs.GetInt (PRODUCT_INFO_NAME + ProductVersion) != 1)
		{
			Dictionary< string, object > productInfo = new Dictionary< string, object > ();
			productInfo.Add ("Name", ProductName);
			productInfo.Add ("Version", ProductVersion);

			if (UnityAnalytics.CustomEvent ("Product", productInfo) == AnalyticsResult.Ok) {
				PlayerPrefs.SetInt (PRODUCT_INFO_NAME + ProductVersion, 1);
			}

		}
	}

}
