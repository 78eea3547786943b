using System;

public class TenjinTopOnIntegration
{
    /// <summary>
    /// Stays true after the first call, so every later call returns at once.
    /// </summary>
    static bool _subscribed = false;

    public static void ListenForImpressions(Action<String> callback)
    {
        // Ensure we don't accidentally subscribe to multiple events
        if (_subscribed) {
            return;
        }
        _subscribed = true;
    }
}
