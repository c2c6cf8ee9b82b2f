/*
 * Stores inspector settings for a production and a development Firebase project, each with a
 * project id, a service account email, a certificate path and Google and iOS client key assets,
 * plus platform paths for Google Play services config files. The three getters return only the
 * production values.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/GameBalanceControllerData")]
[ExecuteInEditMode]
public class GameBalanceControllerData : Fentetix.ScriptableSingleton<GameBalanceControllerData>
{
    private const string EDITOR_PREFS_PROJID_KEY = "firebase_proj_id";

    public bool AutoUpdateGamebalanceOnPlay;

    /// <summary>
    /// BoxGroup places the fields that follow in one inspector box, and later attributes with the
    /// same group name join that box.
    /// </summary>
    [BoxGroup("Prod Settings", true, false)]
    public string ProjectIdString;
    [BoxGroup("Prod Settings")]
    public string PathToServiceAccountCertificate;
    [BoxGroup("Prod Settings")]
    public string EmailOfServiceAccount;
    [BoxGroup("Prod Settings")]
    public TextAsset ProdGoogleClientKeys;
    [BoxGroup("Prod Settings")]
    public Object ProdIOSClientKeys;

    [BoxGroup("Dev Settings", true, false)]
    public string DevProjectIdString;
    [BoxGroup("Dev Settings")]
    public string DevEmailOfServiceAccount;
    [BoxGroup("Dev Settings")]
    public string DevPathToServiceAccountCertificate;
    [BoxGroup("Dev Settings")]
    public TextAsset DevGoogleClientKeys;
    [BoxGroup("Dev Settings")]
    public Object DevIOSClientKeys;

    [BoxGroup("Path", true, false)]
    public string AndroidPathGooglePlayServicesConfig;
    [BoxGroup("Path", true, false)]
    public string IOSPathGooglePlayServicesConfig;

    /// <summary>
    /// Returns the production id; DevProjectIdString is not consulted.
    /// </summary>
    public string GetProjectIDString()
    {
        return ProjectIdString;
    }

    public void UpdateConfigFiles()
    {
    }

    public string GetCertificatePath()
    {
        return PathToServiceAccountCertificate;
    }

    public string GetEmailOfServiceAccount()
    {
        return EmailOfServiceAccount;
    }
}
