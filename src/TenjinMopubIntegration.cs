/*
 * Does nothing, and the callback is never called.
 */
using System;
using UnityEngine;

public class TenjinMopubIntegration
{
    public static void ListenForImpressions(Action<String> callback)
    {

    }
}
