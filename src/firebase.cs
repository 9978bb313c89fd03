/*
 * Awake stores the instance in the static f_base; AnalyticsLevelUp logs the level_up event through
 * Firebase Analytics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;

public class firebase : MonoBehaviour
{
    public static firebase f_base;
    void Awake()
    {
        f_base = this;
    }

    public void AnalyticsLevelUp()
    {
        FirebaseAnalytics.LogEvent("level_up");
    }
}
