/*
 * Models analytics event names as a fixed set of static instances, each of whose string form is
 * its name. GetList gathers the set, and ListAnalyticsEvents exposes it. InitDict fills a static
 * name-to-event map, which the explicit string cast reads through FromString, so InitDict must
 * have run before any cast. A few events carry a key flag that IsKeyEvent reports.
 */
using System.Collections.Generic;

public class AnalyticsEvent
{
    public static readonly AnalyticsEvent AppOpen = new AnalyticsEvent("AppOpen");

    public static readonly AnalyticsEvent FirstTenMinutes = new AnalyticsEvent("FirstTenMinutes");

    /// <summary>
    /// Built with the key flag set, so IsKeyEvent returns true for it, as it does for AdComplete,
    /// ResetGame and AchievementUnlocked.
    /// </summary>
    public static readonly AnalyticsEvent MissionCompleted = new AnalyticsEvent("MissionCompleted", true);

    public static readonly AnalyticsEvent PurchaseInit = new AnalyticsEvent("PurchaseInit");

    public static readonly AnalyticsEvent PurchaseFailure = new AnalyticsEvent("PurchaseFailure");

    public static readonly AnalyticsEvent PurchaseSuccess = new AnalyticsEvent("PurchaseSuccess");

    public static readonly AnalyticsEvent PurchaseUnverified = new AnalyticsEvent("PurchaseUnverified");

    public static readonly AnalyticsEvent PurchaseConversion = new AnalyticsEvent("PurchaseConversion");

    public static readonly AnalyticsEvent AdInitiate = new AnalyticsEvent("AdInitiate");

    public static readonly AnalyticsEvent AdComplete = new AnalyticsEvent("AdComplete", true);

    public static readonly AnalyticsEvent AdFailure = new AnalyticsEvent("AdFailure");

    public static readonly AnalyticsEvent OfferwallOpen = new AnalyticsEvent("OfferwallOpen");

    public static readonly AnalyticsEvent OfferwallSuccess = new AnalyticsEvent("OfferwallSuccess");

    public static readonly AnalyticsEvent SponsoredConversion = new AnalyticsEvent("SponsoredConversion");

    public static readonly AnalyticsEvent ResetGame = new AnalyticsEvent("ResetGame", true);

    public static readonly AnalyticsEvent Error = new AnalyticsEvent("Error");

    public static readonly AnalyticsEvent PFError = new AnalyticsEvent("PFError");

    public static readonly AnalyticsEvent TimeTraveler = new AnalyticsEvent("TimeTraveler");

    public static readonly AnalyticsEvent HashFailure = new AnalyticsEvent("HashFailure");

    public static readonly AnalyticsEvent PFSegment = new AnalyticsEvent("PFSegment");

    public static readonly AnalyticsEvent CloudUpload = new AnalyticsEvent("CloudUpload");

    public static readonly AnalyticsEvent CloudDownload = new AnalyticsEvent("CloudDownload");

    public static readonly AnalyticsEvent SocialVisit = new AnalyticsEvent("SocialVisit");

    public static readonly AnalyticsEvent ShareInit = new AnalyticsEvent("ShareInit");

    public static readonly AnalyticsEvent Rated = new AnalyticsEvent("Rated");

    public static readonly AnalyticsEvent VersionPopup = new AnalyticsEvent("VersionPopup");

    public static readonly AnalyticsEvent NotifPopup = new AnalyticsEvent("NotifPopup");

    public static readonly AnalyticsEvent AchievementUnlocked = new AnalyticsEvent("AchievementUnlocked", true);

    public static readonly AnalyticsEvent AchievementUIOpen = new AnalyticsEvent("AchievementUIOpen");

    public static readonly AnalyticsEvent LeaderboardUIOpen = new AnalyticsEvent("LeaderboardUIOpen");

    public static readonly AnalyticsEvent MenuScreenTime = new AnalyticsEvent("MenuScreenTime");

    /// <summary>
    /// When a derived class sets this, ListAnalyticsEvents uses that instance's GetList override
    /// instead of the base list.
    /// </summary>
    protected static AnalyticsEvent _listProvider;

    /// <summary>
    /// Static and shared by all instances and derived types, so every InitDict call writes into the
    /// same map.
    /// </summary>
    protected static Dictionary<string, AnalyticsEvent> s_stringLookup = new Dictionary<string, AnalyticsEvent>();

    private string _stringValue;

    private bool _isKeyEvent;

    /// <summary>
    /// This flag belongs to each instance, not to the class. It stops one instance from refilling
    /// the map twice, but another instance calling InitDict adds its list again and overwrites
    /// entries that have equal names.
    /// </summary>
    private bool _hasInitDict;

    protected AnalyticsEvent(string p_name, bool p_keyEventFlag = false)
    {
        _stringValue = p_name;
        _isKeyEvent = p_keyEventFlag;
    }

    public static IEnumerable<AnalyticsEvent> ListAnalyticsEvents()
    {
        if (_listProvider != null)
        {
            return _listProvider.GetList();
        }

        // With no provider, a throwaway instance with an empty name is built only to call the base
        // GetList, and it is not added to the lookup.
        return new AnalyticsEvent(string.Empty).GetList();
    }

    /// <summary>
    /// Builds a new list on each call, so callers can change it without altering the set. Overrides
    /// decide what ListAnalyticsEvents and InitDict see.
    /// </summary>
    protected virtual IEnumerable<AnalyticsEvent> GetList()
    {
        return new List<AnalyticsEvent>
        {
            AppOpen, FirstTenMinutes, MissionCompleted, PurchaseInit, PurchaseFailure, PurchaseSuccess,
            PurchaseUnverified, PurchaseConversion, AdInitiate, AdComplete, AdFailure, OfferwallOpen,
            OfferwallSuccess, SponsoredConversion, ResetGame, TimeTraveler, HashFailure, PFSegment, Error, PFError,
            CloudUpload, CloudDownload, SocialVisit, ShareInit, Rated, VersionPopup, NotifPopup, AchievementUnlocked,
            AchievementUIOpen, LeaderboardUIOpen, MenuScreenTime
        };
    }

    public override string ToString()
    {
        return _stringValue;
    }

    /// <summary>
    /// Once the map is filled, (AnalyticsEvent)"AppOpen" returns the shared AppOpen instance.
    /// </summary>
    public static explicit operator AnalyticsEvent(string s)
    {
        return FromString(s);
    }

    protected virtual void InitDict()
    {
        if (!_hasInitDict)
        {
            IEnumerable<AnalyticsEvent> list = GetList();
            foreach (AnalyticsEvent e in list)
            {
                // Keys each event by ToString, the name passed to its constructor. The indexer
                // overwrites on duplicate names rather than throwing.
                s_stringLookup[e.ToString()] = e;
            }

            _hasInitDict = true;
        }
    }

    protected static AnalyticsEvent FromString(string s)
    {
        // The indexer throws KeyNotFoundException for an unknown name, and for every name before
        // InitDict has run. A null name throws ArgumentNullException.
        return s_stringLookup[s];
    }

    public bool IsKeyEvent()
    {
        return _isKeyEvent;
    }
}
