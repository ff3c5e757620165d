// Stand-in for the Google Analytics plugin (its service cannot be had here): keeps the screens and events it is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics Instance;

    public readonly List<string> Screens = new List<string>();

    public readonly List<(string category, string action, string label, long value)> Events = new List<(string, string, string, long)>();

    void Awake()
    {
        Instance = this;
    }

    public void LogScreen(string title)
    {
        Screens.Add(title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Events.Add((eventCategory, eventAction, eventLabel, value));
    }
}
