/*
 * Gathers the constants for the code redemption, version check and purchase validation endpoints:
 * path templates, header names, form field names, JSON keys and purchase status values. The path
 * properties join the shared prefix to a template that holds composite-format placeholders. Two
 * helpers supply a Unix timestamp and pull a numeric HTTP status out of a status line.
 */
using System;
using System.Text.RegularExpressions;
using Fentetix;

public static class AmpApi
{
	// Shared Defines
	private const string apiPathPrefix = "https://services.example";

	#region PathSuffixes
	/// <summary>
	/// Placeholders in order: project, player guid, code.
	/// </summary>
	private const string _ampCodesPath = "/api/redemptions/?project={0}&player_guid={1}&code={2}";
	/// <summary>
	/// Placeholders in order: version, player guid, project, platform.
	/// </summary>
	private const string _versionCheckPath = "/api/version_check/?version={0}&player_guid={1}&project={2}&platform={3}";
	private const string _receiptValidatePath = "/api/iap_validation/"; // POST product / purchase id
	private const string _receiptStatusPath = "/api/purchase_status/?player_guid={0}&project={1}"; // GET request
	#endregion

	public const string PROJECT_NAME = "pickcrafter";
	public const string PLATFORM = "android";

	public const string HEADER_TIME = "X-FENTETIX-TIME";
	public const string HEADER_AUTH = "X-FENTETIX-AUTHENTICATION";
	public const string HEADER_ERROR = "X-FENTETIX-ERROR";

	public const string FORM_PROJ = "project"; // used for both AMP Codes and IAP Validations
	public const string FORM_PLATFORM = "platform"; // used for version check and IAP
	public const string FORM_VERSION = "version";
	public const string FORM_PLAYER = "player_guid"; // used for both AMP Codes and IAP Validations
	public const string FORM_PRODUCT = "product_id";
	public const string FORM_PACKAGE_NAME = "package_name";
	public const string FORM_PURCHASE = "purchase_id";

	public const string AMP_CODE = "code";
	public const string AMP_ITEM = "item";

	public const string IAP_STATUS = "purchase_status";
	public const string IAP_PRODUCT_ID = "product_id";

	public const string IAP_STATUS_PENDING = "pending";
	public const string IAP_STATUS_FAILED = "failed";
	public const string IAP_STATUS_PASS = "pass_through";
	public const string IAP_STATUS_VERIFIED = "verified";

	/// <summary>
	/// The private setters have empty bodies, so assignments are discarded and each read rebuilds
	/// the string from the constants.
	/// </summary>
	public static string AmpCodePath { get { return apiPathPrefix + _ampCodesPath; } private set { } }
    public static string VersionCheckPath { get { return apiPathPrefix + _versionCheckPath; } private set { } }
    public static string ReceiptValidatePath { get { return apiPathPrefix + _receiptValidatePath; } private set { } }
    public static string ReceiptStatusPath { get { return apiPathPrefix + _receiptStatusPath; } private set { } }

    /// <summary>
    /// Unix time from FentetixTime's unbiased UTC clock, as a decimal string.
    /// </summary>
    public static string GetTimestamp()
    {
        var unixTime = FentetixTime.ToUnixTime(FentetixTime.UnbiasedUtcNow());
        return unixTime.ToString();
    }

    /// <summary>
    /// Returns the first run of three digits in the line. Example: "HTTP/1.1 404 Not Found" gives
    /// 404, because "1.1" holds no three digits in a row. A line with no such run gives 0.
    /// </summary>
    public static int parseResponseCode(string statusLine)
    {
        int statusCode = 0;
        Regex regEx = new Regex(@"\d\d\d"); // status code should be xyz
        Match match = regEx.Match(statusLine);
        if(match.Success)
        {
            Int32.TryParse(match.Value, out statusCode);
        }
        return statusCode;
    }
}
