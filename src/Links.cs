/// <summary>
/// Builds the server endpoint addresses by joining a base address, a folder per feature and a
/// script name, plus fixed outside addresses for the store page and social pages. Every member is a
/// const string, so the joins happen at compile time and the results are copied into calling code,
/// which must be rebuilt to see a change. The private parts cannot be used outside the class; only
/// the finished addresses are public.
/// </summary>
public class Links
{
    private const string serverGameFolder = "";
    private const string challengeFolder = "Challenge/";
    private const string profileFolder = "Profile/";
    private const string marketFolder = "Market/";
    private const string friendFolder = "Friend/";
    private const string https = "https://driveline.welbetra.com/";
    private const string adsFolder = "Ads/";
    /// <summary>
    /// Every feature address below starts with this prefix, so changing it moves all of them at
    /// once.
    /// </summary>
    private const string fullPath = https + serverGameFolder;

    // Market
    public const string get_market_products = fullPath + marketFolder + "market_products.php";
    public const string validate_purchase = fullPath + marketFolder + "google_purchase_validation.php";

    // Challenge
    public const string download_challenges_url = fullPath + challengeFolder + "download_challenges.php";
    public const string upload_replay_data_url = fullPath + challengeFolder + "upload_replay_data.php";
    public const string update_downloaded_challenges = fullPath + challengeFolder + "update_downloaded_challenges.php";
    public const string challenged_game_url = fullPath + challengeFolder + "challenged_game_result.php";
    public const string challenger_game_url = fullPath + challengeFolder + "challenger_game_result.php";
    public const string delete_challenge_url = fullPath + challengeFolder + "delete_challenge.php";
    public const string check_new_challenges = fullPath + challengeFolder + "check_new_challenges.php";

    // Profile
    public const string user_sync_url = fullPath + profileFolder + "user_sync.php";
    public const string user_login_url = fullPath + profileFolder + "user_login.php";
    public const string invite_url = fullPath + profileFolder + "invite_friends.php";

    // Friend
    public const string add_friend_url = fullPath + friendFolder + "add_friend.php";
    public const string delete_friend_url = fullPath + friendFolder + "delete_friend.php";

    // Ads
    public const string get_server_ads_url = fullPath + adsFolder + "ad_list.php";
    public const string oyunlarimiz_url = fullPath + adsFolder + "oyunlarimiz.php";
    public const string houseAdUrl = "";
    public const string houseAdClickUrl = "";

    /// <summary>
    /// Uses the market: scheme, which Android hands to the installed store app rather than a
    /// browser; NativeShare appends it to the shared text.
    /// </summary>
    public const string driveline_marketURL = "market://details?id=com.welbetra.drivelinecrossover";
    public const string driveline_fbUrl = "https://www.facebook.com/drivelinegame";
    public const string driveline_fbOfficialUrl = "https://www.facebook.com/WelbeTra";
    public const string driveline_twitterUrl = "https://twitter.com/welbetra";
    public const string driveline_instagramUrl = "https://instagram.com/welbetra";
    public const string user_agreement_url = "http://welbetra.com/user-agreement.html";
}
