/*
 * Sends one named event to the id.net tracker as a coroutine. If the shared Idnet instance has no
 * tracker id, it gets a new GUID first, and later events reuse it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends usage events (e.g. "reg") to the id.net tracker.
/// </summary>
public static class IdnetTracker
{
    public static IEnumerator CR_SendTrackerStats(string eventName)
    {
        if (string.IsNullOrEmpty(Idnet.I.TrackerUuid))
        {
            Idnet.I.TrackerUuid = Guid.NewGuid().ToString();
        }

        var www = Idnet.GetWww(new Dictionary<string, object>
        {
            {"app_id", Idnet.AppId},
            {"event", eventName},
            {"uuid", Idnet.I.TrackerUuid}
        }, Idnet.TrackerApiUrl);

        yield return www;

        // The error is read only after the yield, once the request has finished; a failure is just
        // logged and nothing is retried.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("IDNET(IdnetTracker.cs) tracker event " + eventName + " failed: " + www.error);
        }
    }
}
