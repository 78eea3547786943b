// Stand-in for the ad SDKs (AppLovin MAX, ironSource, LevelPlay) as one plain ad service: ads are ready unless MaxSdk.AdsReady
// is false (or env ADS_NOT_READY=1), a shown ad completes at once, and each shown ad pays revenue and reports an impression.
using System;
using System.Globalization;
using UnityEngine;

public static class MaxSdk
{
    public static bool AdsReady = Environment.GetEnvironmentVariable("ADS_NOT_READY") != "1";

    public static bool IsInterstitialReady() => AdsReady;
    public static bool IsRewardedAdReady() => AdsReady;

    // The player watches to the end, so the reward is always earned; isRef makes no difference here.
    public static void ShowRewardedAd(bool isRef, Action<bool> callback)
    {
        if (!AdsReady) { Debug.Log("ad not ready: rewarded"); callback?.Invoke(false); return; }
        Shown("rewarded");
        callback?.Invoke(true);
    }

    // An ad that is not ready is not shown, and then there is nothing to call back after.
    public static void ShowInterstitial(Action callback)
    {
        if (!AdsReady) { Debug.Log("ad not ready: interstitial"); return; }
        Shown("interstitial");
        callback?.Invoke();
    }

    // What a shown ad is paid, in dollars: a flat figure, since no auction runs here.
    const double Revenue = 0.01;

    static void Shown(string format)
    {
        Debug.Log("ad shown: " + format);
        var unit = format + "-unit";
        MaxSdkCallbacks.RevenuePaid(format, unit, new MaxSdkBase.AdInfo(
            string.Format(CultureInfo.InvariantCulture, "[AdInfo adUnitIdentifier: {0}, adFormat: {1}, networkName: stand-in, revenue: {2}]", unit, format, Revenue)));
        var data = string.Format(CultureInfo.InvariantCulture, "{{\"ad_unit\":\"{0}\",\"ad_format\":\"{1}\",\"network\":\"stand-in\",\"revenue\":{2}}}", unit, format, Revenue);
        IronSourceEvents.ImpressionDataReady(new IronSourceImpressionData(data));
        LevelPlay.ImpressionDataReady(new LevelPlayImpressionData(data));
    }
}

public class MaxSdkBase
{
    public class AdInfo
    {
        readonly string _line;
        internal AdInfo(string line) { _line = line; }
        public override string ToString() => _line;
    }
}

public static class MaxSdkCallbacks
{
    public static event Action<string, MaxSdkBase.AdInfo> OnBannerAdRevenuePaidEvent;
    public static event Action<string, MaxSdkBase.AdInfo> OnInterstitialAdRevenuePaidEvent;
    public static event Action<string, MaxSdkBase.AdInfo> OnMRecAdRevenuePaidEvent;
    public static event Action<string, MaxSdkBase.AdInfo> OnRewardedAdRevenuePaidEvent;

    // Only rewarded and interstitial ads are shown here: the game shows no banner or MREC.
    internal static void RevenuePaid(string format, string adUnitId, MaxSdkBase.AdInfo info) =>
        (format == "rewarded" ? OnRewardedAdRevenuePaidEvent : OnInterstitialAdRevenuePaidEvent)?.Invoke(adUnitId, info);
}

public class IronSourceImpressionData
{
    public readonly string AllData;
    internal IronSourceImpressionData(string allData) { AllData = allData; }
}

public static class IronSourceEvents
{
    public static event Action<IronSourceImpressionData> onImpressionDataReadyEvent;
    internal static void ImpressionDataReady(IronSourceImpressionData data) => onImpressionDataReadyEvent?.Invoke(data);
}

public class LevelPlayImpressionData
{
    public readonly string RawData;
    internal LevelPlayImpressionData(string rawData) { RawData = rawData; }
}

public static class LevelPlay
{
    public static event Action<LevelPlayImpressionData> OnImpressionDataReady;
    internal static void ImpressionDataReady(LevelPlayImpressionData data) => OnImpressionDataReady?.Invoke(data);
}
