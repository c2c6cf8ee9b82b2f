using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace Fentetix
{
	/// <summary>
	/// SHA-256 hashes (64 lowercase hex characters, as SecurityController.SHAEncrypt gives) over data
	/// the caller supplies. Nothing is added here: any salt comes from the caller.
	/// </summary>
	public static class Encryption
	{
		/// <summary>
		/// Hash of the caller's already salted and Base64-encoded save string.
		/// </summary>
		public static string GenerateSHA256HashFromSalt(string saltedBase64)
		{
			return SecurityController.SHAEncrypt(saltedBase64);
		}

		/// <summary>
		/// Hash of an AMP reply together with the request timestamp, user id and project name. The
		/// reply's entries are taken in ordinal key order as JSON, so equal replies give equal hashes
		/// whatever order their keys arrived in.
		/// </summary>
		public static string GenHashForAMPResponse(Dictionary<string, object> reply, string timeStamp, string userId, string project)
		{
			StringBuilder sb = new StringBuilder();
			if (reply != null)
			{
				sb.Append(JsonConvert.SerializeObject(new SortedDictionary<string, object>(reply, StringComparer.Ordinal)));
			}
			sb.Append(timeStamp);
			sb.Append(userId);
			sb.Append(project);
			return SecurityController.SHAEncrypt(sb.ToString());
		}
	}
}
