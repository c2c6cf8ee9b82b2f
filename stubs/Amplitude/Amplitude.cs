// Stand-in for the Amplitude Unity SDK (global Amplitude): init, user id and events are printed to stdout.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A lazily created singleton; init ignores its API key, and no event leaves the process.
/// </summary>
public class Amplitude
{
    private static Amplitude instance;

    public static Amplitude Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Amplitude();
            }
            return instance;
        }
    }

    public bool logging;

    public void init(string apiKey)
    {
        Console.WriteLine("[Amplitude] init");
    }

    public void setUserId(string userId)
    {
        Console.WriteLine("[Amplitude] setUserId " + userId);
    }

    public void logEvent(string evt)
    {
        Console.WriteLine("[Amplitude] logEvent " + evt);
    }

    public void logEvent(string evt, IDictionary<string, object> properties)
    {
        string text = properties == null ? string.Empty : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
        Console.WriteLine("[Amplitude] logEvent " + evt + text);
    }
}
