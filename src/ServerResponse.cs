// Server exchange (all game requests are POSTs with two form fields):
//   data  = the ServerForm fields as one JSON object, e.g. {"client_id":70,"v":"1.0","bundle":"com.x"}
//   token = lowercase hex HMAC-SHA256 of the exact "data" text (UTF-8), keyed with serverSignature (UTF-8)
// The server refuses a request whose token does not match with error "TOKEN_HATALI".
// Reply: HTTP 200 and a JSON object, also for errors (an HTTP error counts as "no connection"):
//   {"status":"ok","data":"<JSON object as a string>","token":"<HMAC-SHA256 of that data string, same key>"}
//   {"status":"error","error":"<a code of Strings.serverErrors>"}
// The game refuses an "ok" reply whose token does not match its data string. Keys read in data:
//   Profile/user_login.php: profile, friends · Profile/user_sync.php: friends, finance, vehicles,
//   tracks, hiscores, diff_state (bool) · Friend/add_friend.php: friend ·
//   Challenge/check_new_challenges.php: new_challenge, challenge_results (data must not be empty) ·
//   Challenge/challenged_game_result.php: any non-empty data · Market/market_products.php: urunler,
//   bedavalar, oyunlarimiz · Market/google_purchase_validation.php: product_id, order_id (strings).
// Replies not read: Friend/delete_friend.php, Challenge/challenger_game_result.php.
// Challenge/download_challenges.php answers with the bare SavedReplayObject JSON, not an envelope.
// Whole numbers in data are JSON integers (ids are read as long).
using System.Collections.Generic;

/// <summary>
/// A reply of the game server, read by GameBase.GetServerResponseObj and checked by
/// GameBase.CheckServerHandshake.
/// </summary>
public class ServerResponse
{
	public const string StatusOk = "ok";

	/// <summary>
	/// StatusOk, or "error".
	/// </summary>
	public string status;
	/// <summary>
	/// The server's error code when status is "error".
	/// </summary>
	public string error;
	/// <summary>
	/// The data object as the server sent it; the token signs this text.
	/// </summary>
	public string rawData;
	public string token;
	/// <summary>
	/// The decoded data: plain values, lists and dictionaries as Prime31's Json gives them.
	/// </summary>
	public Dictionary<string, object> data = new Dictionary<string, object> ();
}
