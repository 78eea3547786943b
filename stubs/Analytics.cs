// Stand-in for the analytics services the game reports to (its analytics echo and the AppsFlyer module and wrapper):
// each logs what it is sent and keeps it for reading back.
using System.Collections.Generic;
using UnityEngine;

public class Analytics
{
    public static Analytics Current { get; } = new Analytics();
    public readonly List<string> sent = new List<string>();

    public void Echo(string eventName)
    {
        sent.Add(eventName);
        Debug.Log("analytics: " + eventName);
    }
}

public class AFModule
{
    public static AFModule Instance { get; } = new AFModule();
    public readonly List<string> sent = new List<string>();

    public void LogButtonEvent(string category, string eventName)
    {
        sent.Add(category + ": " + eventName);
        Debug.Log($"appsflyer button event: {category}: {eventName}");
    }
}

public class AppsFlyerWrapper
{
    public readonly List<string> sent = new List<string>();

    public void SendLevelInfo(string level)
    {
        sent.Add(level);
        Debug.Log("appsflyer level: " + level);
    }
}
