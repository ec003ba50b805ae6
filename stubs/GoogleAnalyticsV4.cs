// Stand-in for the Google Analytics plugin for Unity: each event is written as one line in place
// of sending the hit.
using System;

public class GoogleAnalyticsV4
{
    public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Console.WriteLine("Analytics event: " + eventCategory + ", " + eventAction + ", " + eventLabel + ", " + value);
    }
}
