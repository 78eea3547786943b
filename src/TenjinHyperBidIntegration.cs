/*
 * Forwards each LevelPlay impression's raw data to the callback, subscribing only on the first
 * call; later callbacks are ignored.
 */
using System;
using UnityEngine;

public class TenjinHyperBidIntegration
{
    static bool _subscribed_hyperbid = false;

    public static void ListenForImpressions(Action<String> callback)
    {
        // Ensure we don't accidently subscribe to multiple events
        if (_subscribed_hyperbid) {
            return;
        }
        _subscribed_hyperbid = true;

        LevelPlay.OnImpressionDataReady += (impressionData) => {
            callback (impressionData.RawData);
        };
    }

}
