// Stand-ins for the Android ad and utility plug-ins that src/AdManager.cs calls (ChartboostAndroid,
// AdMobAndroid, EtceteraAndroid): there is no ad service here, so each call prints one line naming
// it and its arguments.

static class Plugin
{
	public static void Say(string call, params object[] args) => Console.WriteLine($"{call}({string.Join(", ", args.Select(a => a ?? "null"))})");
}

public static class ChartboostAndroid
{
	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession) => Plugin.Say("ChartboostAndroid.init", appId, appSignature, shouldRequestInterstitialsInFirstSession);
	public static void cacheMoreApps() => Plugin.Say("ChartboostAndroid.cacheMoreApps");
	public static void cacheInterstitial(string location) => Plugin.Say("ChartboostAndroid.cacheInterstitial", location);
	public static void showInterstitial(string location) => Plugin.Say("ChartboostAndroid.showInterstitial", location);
	public static void showMoreApps() => Plugin.Say("ChartboostAndroid.showMoreApps");
}

public static class AdMobAndroid
{
	public static void init(string interstitialUnitId) => Plugin.Say("AdMobAndroid.init", interstitialUnitId);
	public static void requestInterstital(string interstitialUnitId) => Plugin.Say("AdMobAndroid.requestInterstital", interstitialUnitId);
	public static void displayInterstital() => Plugin.Say("AdMobAndroid.displayInterstital");
}

public static class EtceteraAndroid
{
	public static void showWebView(string url) => Plugin.Say("EtceteraAndroid.showWebView", url);
	public static void scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData) => Plugin.Say("EtceteraAndroid.scheduleNotification", secondsFromNow, title, subtitle, tickerText, extraData);
}
