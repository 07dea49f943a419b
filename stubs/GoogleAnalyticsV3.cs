// Stand-in for the Google Analytics V3 plug-in (not Google's code): each hit is written as one line to standard output.
using System;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public string otherTrackingCode;
	public string bundleVersion;
	public string bundleIdentifier;
	public string productName;

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
		Console.WriteLine("GA event " + eventCategory + "/" + eventAction + "/" + eventLabel + " " + value);

	public void LogScreen(string title) => Console.WriteLine("GA screen " + title);

	public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel) =>
		Console.WriteLine("GA timing " + timingCategory + " " + timingInterval + "ms " + timingName + " " + timingLabel);
}
