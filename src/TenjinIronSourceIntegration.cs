/*
 * Forwards each IronSource impression's full data to the callback, subscribing only on the first
 * call; later callbacks are ignored.
 */
using System;
using UnityEngine;

public class TenjinIronSourceIntegration
{
    static bool _subscribed_ironsource = false;

    public static void ListenForImpressions(Action<String> callback)
    {
        // Ensure we don't accidentally subscribe to multiple events
        if (_subscribed_ironsource) {
            return;
        }
        _subscribed_ironsource = true;

        IronSourceEvents.onImpressionDataReadyEvent += (impressionData) => {
            callback (impressionData.AllData);
        };
    }
}
