using System.Collections.Generic;

 
/// <summary>
/// Common base of the platform loggers; subclasses override the empty handlers.
/// </summary>
public class PlatformLoggerBaseObject
{
    protected AnalyticsPlatform m_platformType;                //Analytics platform this logger reports to

    //-------------------------------------------------------------------
    public PlatformLoggerBaseObject()
    {
        // A virtual call from the constructor: a subclass's _Init runs before the subclass's own
        // constructor body.
        _Init();
    }

    //-------------------------------------------------------------------
    protected virtual void _Init()                              ///<inside this base class method, this logger's handlers are subscribed to the static events of the Analytics class
    {
        // The -= then += pair keeps a second _Init on the same instance from subscribing twice.
        // Separate instances each still subscribe.
        Analytics.OnLogCall -= LogEvent;                     ///<Unsubscribing first ensures that the handler is registered only once.
        Analytics.OnLogCall += LogEvent;

        Analytics.OnUserPropertyChangeCall -= UpdateUserProperty;
        Analytics.OnUserPropertyChangeCall += UpdateUserProperty;

        Analytics.OnPlayfabIDSet -= SetupPlayerId;
        Analytics.OnPlayfabIDSet += SetupPlayerId;
    }
    protected virtual void LogEvent(string eventName, Dictionary<string, object> paramDict) { }
    protected virtual void UpdateUserProperty(string statName, string statValue) { }

    public virtual void SetupPlayerId(string pid) { }
}
