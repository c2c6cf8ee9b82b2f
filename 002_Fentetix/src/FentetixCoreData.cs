using UnityEngine;

//This scriptable object is used to set the bare minimum var of the game.  Each project needs to fill this out.
[CreateAssetMenu(menuName = "ScriptableObject/FentetixCoreData")]
public class FentetixCoreData : Fentetix.ScriptableSingleton<FentetixCoreData>
{
    public bool EnableAds;
    public bool EnableCloudSave;
    /// <summary>
    /// Expected in the form "x.y.z".
    /// </summary>
    [Tooltip("Used for All Platforms - must match build setting version - 3 digits")]
    public string AppVersion = "0.0.0";
    /// <summary>
    /// Salt mixed into save hashes. Changing it makes existing saves fail the hash check.
    /// </summary>
    [Tooltip("Salt for saves")]
    public string HashBrowns = "YOUR_SAVE_SALT";
    public string ironSourceIOSAppKey = "1234";
    public string ironSourceAndroidAppKey = "5678";
    public string ironSourceAmazonAppKey = "obviousfake";
    public string AmplitudeId = "obviousfake";
}
