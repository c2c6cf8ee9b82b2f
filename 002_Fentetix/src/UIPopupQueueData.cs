/*
 * Holds a queued popup's screen name and its optional callback, which is null when omitted.
 */
using System;

[Serializable]
public class UIPopupQueueData
{
    public string screenName;
    public Action successCallback;

    public UIPopupQueueData(string p_name, Action p_callback = null)
    {
        screenName = p_name;
        successCallback = p_callback;
    }
}
