/// <summary>
/// Holds string constants under one class so every caller uses one shared spelling of each name.
/// Because they are const, their values are copied into the calling code at compile time, so a
/// change here only reaches code that is rebuilt against it.
/// </summary>
public class Db 
{	
	// PlayerProfile
	public const string playerProfile = "Profil";
	public const string playerVehicles = "Araclar";
	public const string playerFinance = "Finans";
	public const string playerOptions = "Ayarlar";
	public const string playerStatistics = "Istatistik";
	public const string playerFriends = "Arkadaslar";
	public const string playerEvents = "Etkinlikler";
    public const string playerHiScores = "Skorlar";
    
	/// <summary>
	/// The values mix languages and casing, so callers should use the constant rather than retype
	/// the text, since any spelling difference gives a different string.
	/// </summary>
	public const string messages = "Mesajlar";
    public const string challenges = "MeydanOkumalar";
    public const string tracks = "Bolumler";
    public const string nativeRes = "OrjCozunurluk";
    public const string achievements = "Basarimlar";
    public const string scoreSyncTime = "k_skor_sync";
    /// <summary>
    /// Unlike the other values here, this one ends in a file extension.
    /// </summary>
    public const string profilePhoto = "ProfilResmi.png";
    public const string lastOvertakeVehicle = "SonOvertakeAraba";
    public const string receivedChallenges = "GelenMeydanOkumalar";
    public const string gameReplays = "OyunReplays";
    public const string games = "Oyunlarim";

    public const string fbProfile = "Profile_FB";
    public const string gsProfile = "Profile_GS";

    public const string lastFriendSync = "LastFriendSync";
    public const string lastServicesSync = "LastServicesSync";
    public const string remoteDataSummary = "UzakProfil";
    public const string lastSummaryDownloadTime = "LastDownloadSummary";

    public const string challengeResults = "MeydanOkumaSonuc";
    public const string lastChallengeCheck = "MeydanOkumaKontrolZaman";

    public const string lastAdCheck = "sonAdCheck";

    public const string frees = "bedavalar";

    public const string orgScreenSize = "orgSize";

    public const string oyunlarimiz = "oyunlarimiz";
    public const string oyunlarimizGosterim = "oyunGosterim";
}
