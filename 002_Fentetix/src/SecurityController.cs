/*
 * Hashes strings with SHA-256 and converts strings to and from Base64, using UTF-8 throughout.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class SecurityController
{
	public static string SHAEncrypt(string stringToEncrypt){
		string hashString = string.Empty;

		SHA256Managed crypt = new SHA256Managed();

		byte[] crypto = crypt.ComputeHash(Encoding.UTF8.GetBytes(stringToEncrypt), 0, Encoding.UTF8.GetByteCount(stringToEncrypt));
		for (int i = 0; i < crypto.Length; i++ ){
			// Each byte becomes two lowercase hex digits, so the 32-byte digest always gives 64
			// characters; for example, 0x0A becomes "0a".
			hashString += crypto[i].ToString("x2");
		}
		return hashString;
	}

	public static string Base64Encode(string stringToEncode){
		byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes (stringToEncode);
		return System.Convert.ToBase64String (plainTextBytes);
	}
	public static string Base64Decode(string stringToDecode){
		// Input that is not valid Base64 throws a FormatException.
		byte[] base64Bytes = System.Convert.FromBase64String (stringToDecode);
		return System.Text.Encoding.UTF8.GetString(base64Bytes);
	}
}
