using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Prime31;

/// <summary>
/// The payload of a server request. The fields go to the server as one JSON object in the form
/// field "data", and GetToken signs that same text for the form field "token" (see ServerResponse
/// for the whole exchange).
/// </summary>
public class ServerForm
{
	private Dictionary<string, object> fields = new Dictionary<string, object> ();

	/// <summary>
	/// Adding a key again replaces its value.
	/// </summary>
	public void AddField (string key, object value)
	{
		fields [key] = value;
	}

	/// <summary>
	/// The fields as one JSON object, in the order they were added.
	/// </summary>
	public string GetForm ()
	{
		return Json.encode (fields);
	}

	/// <summary>
	/// HMAC-SHA256 of GetForm() keyed with the signature, as lowercase hex.
	/// </summary>
	public string GetToken (string signature)
	{
		return Sign (GetForm (), signature);
	}

	/// <summary>
	/// HMAC-SHA256 of the UTF-8 text keyed with the UTF-8 signature, as lowercase hex.
	/// </summary>
	public static string Sign (string text, string signature)
	{
		byte[] key = Encoding.UTF8.GetBytes (signature ?? string.Empty);
		byte[] hash = HMACSHA256.HashData (key, Encoding.UTF8.GetBytes (text ?? string.Empty));
		return Convert.ToHexString (hash).ToLowerInvariant ();
	}

	/// <summary>
	/// Whether the token is the signature's hash of the text (hex, any case), compared in constant
	/// time.
	/// </summary>
	public static bool IsTokenOf (string text, string token, string signature)
	{
		if (string.IsNullOrEmpty (token))
			return false;
		byte[] expected = Encoding.ASCII.GetBytes (Sign (text, signature));
		byte[] given = Encoding.ASCII.GetBytes (token.Trim ().ToLowerInvariant ());
		return CryptographicOperations.FixedTimeEquals (expected, given);
	}
}
