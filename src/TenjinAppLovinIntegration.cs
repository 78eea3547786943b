/*
 * Forwards the revenue-paid events of rewarded, interstitial, banner and MREC ads to one callback,
 * passing each event's ad info converted with ToString.
 */
using System;
using UnityEngine;

public class TenjinAppLovinIntegration
{
    /// <summary>
    /// Static, so the guard holds for the whole process: only the first callback passed is ever
    /// used, and later calls return at once without subscribing.
    /// </summary>
    static bool _subscribed_applovin = false;

    public static void ListenForImpressions(Action<String> callback)
    {
        // Ensure we don't accidentally subscribe to multiple events
        if (_subscribed_applovin)
        {
            return;
        }
        _subscribed_applovin = true;

        MaxSdkCallbacks.OnRewardedAdRevenuePaidEvent += (string adUnitId, MaxSdkBase.AdInfo adInfo) =>
        {
            var impressionData = adInfo.ToString();
            callback(impressionData);
        };
        MaxSdkCallbacks.OnInterstitialAdRevenuePaidEvent += (string adUnitId, MaxSdkBase.AdInfo adInfo) =>
        {
            var impressionData = adInfo.ToString();
            callback(impressionData);
        };
        MaxSdkCallbacks.OnBannerAdRevenuePaidEvent += (string adUnitId, MaxSdkBase.AdInfo adInfo) =>
        {
            var impressionData = adInfo.ToString();
            callback(impressionData);
        };
        MaxSdkCallbacks.OnMRecAdRevenuePaidEvent += (string adUnitId, MaxSdkBase.AdInfo adInfo) =>
        {
            var impressionData = adInfo.ToString();
            callback(impressionData);
        };
    }
}
