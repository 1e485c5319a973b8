using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Prime31;
using Message = GameManager.Message;

public class UserBase : GameBase {

	/// <summary>
	/// Holds the running RemoteLogin enumerator; that coroutine passes it to StopCoroutine on its
	/// failure paths.
	/// </summary>
	public IEnumerator loginCoroutine;
	/// <summary>
	/// Given a fresh DownloadWaitingChallenge enumerator in OnUserBaseAwake and again on each
	/// successful GetWaitingChallenge call.
	/// </summary>
	IEnumerator downloadChallengeCoroutine;
	/// <summary>
	/// Holds the running AddFriendServer enumerator, which that coroutine passes to StopCoroutine
	/// when it gives up.
	/// </summary>
	public IEnumerator addFriendCoroutine;
	[HideInInspector]
	public Texture2D profilePhoto;
	[HideInInspector]
	public int lastOvertakeVehicleIndex;
	[HideInInspector]
	public bool loginInProgress;
	/// <summary>
	/// The one challenge announced by CheckNewChallenges and not yet downloaded.
	/// GetWaitingChallenge acts only while it is non-null with a positive server_id, and
	/// DownloadWaitingChallenge sets it to null once a replay has been decoded.
	/// </summary>
	ChallengedGame waitingDownloadChallenge;

	// NON-SERIALIZED PUBLIC VARIABLES
	//////////////////////////////////////////////////////////////////////////////

	// ==================
	// GSObject
	// ==================
	#region GSObject

	public SocialManager social = new SocialManager ();

	/// <summary>
	/// Shortcut to the social manager's game-services object; listeners, sync flags, leaderboard
	/// scores and service achievements are all read or set through it.
	/// </summary>
	public GSObject gameServices {
		get { 
			return social.gameServices; 
		}	
	}

	#endregion

	// ==================
	// Profile
	// ==================
	#region Profile

	[HideInInspector]
	public UserProfile profile = new UserProfile ();
	/// <summary>
	/// The server-assigned id; IsServerLoggedIn treats 0 as not logged in to the server.
	/// </summary>
	public long clientId {
		get { 
			return profile.client_id; 
		}	
	}
	
	[HideInInspector]
	public List<UserFriend> friends = new List<UserFriend> ();
	[HideInInspector]
	public UserFinance finance = new UserFinance ();
	[HideInInspector]
	public List<string> userTracks = new List<string> ();
	[HideInInspector]
	public VehicleInventory vehicleInventory = new VehicleInventory ();


	// ==================
	//  Events
	// ==================
	#region Events 

	public Dictionary<string ,List<UserEvent>> userEvents = new Dictionary<string, List<UserEvent>> ();

	#endregion

	// ==================
	// Options
	// ==================
	#region Options

	[HideInInspector]
	public UserOptions options = new UserOptions ();

	#endregion

	// ==================
	// Statics
	// ==================
	#region Statics

	[HideInInspector]
	public UserStatics statics = new UserStatics ();

	#endregion

	// ==================
	// USER INFO
	// 
	[HideInInspector]
	public List<int> usedFreeProducts = new List<int> ();
	[HideInInspector]
	public List<UserHiScore> userHiScores = new List<UserHiScore> ();

	#region Remote User Data Section

	[HideInInspector]
	public GameDataSummary remoteDataSummary = new GameDataSummary ();
	[HideInInspector]
	public RemoteUser remoteUser = new RemoteUser ();

	#endregion

	#endregion

	// ==================
	// MESSAGES
	// 
	public Dictionary<MsgType, Message> messages = new Dictionary<MsgType, Message> ();

	#region ACHIEVEMENTS

	[HideInInspector]
	public List<string> userAchievements = new List<string> ();

	// last usage 3 days
	private readonly int threeDays = 3 * 24 * 60 * 60;
	
	#endregion


	// ==================
	// CHALLENGES
	// 
	public Dictionary<string, ChallengerGame> challengerGames = new Dictionary<string, ChallengerGame> ();
	
	
	[HideInInspector]
	public List<ChallengedGame> challengedGames = new List<ChallengedGame> ();
	[HideInInspector]
	public List<ChallengeResult> challengeResults = new List<ChallengeResult> ();
	
	/// <summary>
	/// True until the first CheckIfServiceLoginFinished run, so the "connecting_to_server" overlay
	/// can appear only on that first login attempt, and only if the medium is not already logged
	/// in.
	/// </summary>
	bool firstConnect = true;

	/// <summary>
	/// Calls DetachListeners before AttachListeners, so a repeated enable starts from a detached
	/// state instead of attaching on top of an earlier attach.
	/// </summary>
	public void OnUserBaseEnabled () {
		gameServices.DetachListeners ();
		gameServices.AttachListeners ();
	}

	/// <summary>
	/// Only detaches; OnUserBaseEnabled attaches again.
	/// </summary>
	public void OnUserBaseDisabled () {
		gameServices.DetachListeners ();
	}

	/// <summary>
	/// Clears the login flag, initialises the social manager and then loads every saved section.
	/// ResetProfile calls this again after deleting the stored keys, so each loader has to cope
	/// with its key being absent.
	/// </summary>
	public void OnUserBaseAwake () {

		loginInProgress = false;
		social.Init ();

		// Each GetWaitingChallenge replaces this with a fresh download coroutine, since a finished
		// one cannot run again.
		downloadChallengeCoroutine = DownloadWaitingChallenge ();

		// A loader that finds no key leaves its field as it is in memory. The exceptions are
		// profile, finance, vehicles, options, tracks, native resolution and the last overtake
		// vehicle, which build defaults and save them.
		GetLocalProfile ();
		GetLocalProfilePhoto ();
		GetLocalFriends ();
		GetLocalFinance ();
		GetLocalVehicleInventory ();
		GetLocalHiScores ();
		GetLocalStatics ();
		GetLocalAchievements ();
		GetLocalOptions ();
		GetLocalFrees ();
		GetNativeResolution ();
		GetLocalEvents ();
		GetLocalTracks ();
		GetLocalMessages ();
		GetLocalChallenges ();
		GetLocalReceivedChallenges ();
		GetLocalChallengeResults ();
		GetLastOvertakeVehicle ();

	}


	void TestUser () {
		profile.client_id = 70;
		profile.fb_id = "10000000000000001";
		StartCoroutine (CheckNewChallenges ());
	}


	// GET PROFILE ******************************************
	#region Get Profile

	void GetLocalProfile () {
		// A saved profile is decoded whole. Otherwise a new one is created from Custom.RandomUser
		// and the device identifier and saved at once, so later launches load that same profile.
		if (ES2.Exists ("Profil")) {
			profile = Json.decode<UserProfile> (ES2.Load<string> ("Profil"));
		} else {
			profile.Create (Custom.RandomUser (), SystemInfo.deviceUniqueIdentifier.ToString ());
			SaveLocalProfile ();
		}
	}

	/// <summary>
	/// Leaves profilePhoto unchanged when no image is saved.
	/// </summary>
	public void GetLocalProfilePhoto () {
		if (ES2.Exists ("ProfilResmi.png")) {
			profilePhoto = ES2.LoadImage ("ProfilResmi.png");
		}
	}
	
	/// <summary>
	/// Without the key the friend list stays as initialised, or as ResetProfile emptied it.
	/// </summary>
	void GetLocalFriends () {
		if (ES2.Exists ("Arkadaslar")) {
			friends = Json.decode<List<UserFriend>> (ES2.Load<string> ("Arkadaslar"));
		}
	}

	/// <summary>
	/// A first launch gets defaultMoney and defaultGold, saved immediately so the key exists from
	/// then on.
	/// </summary>
	void GetLocalFinance () {
		if (ES2.Exists ("Finans")) {
			finance = Json.decode<UserFinance> (ES2.Load<string> ("Finans"));
		} else {
			finance = new UserFinance (defaultMoney, defaultGold);
			SaveLocalFinance ();
		}
	}

	/// <summary>
	/// A saved inventory is decoded. For each vehicle whose lastUpgradeInd is above -1, that
	/// vehicle id and upgrade index go to vehicleDB.UpdateSpecs; vehicles created below start at -1
	/// and are skipped.
	/// </summary>
	void GetLocalVehicleInventory () {
		if (ES2.Exists ("Araclar")) {
			vehicleInventory = Json.decode<VehicleInventory> (ES2.Load<string> ("Araclar"));
			foreach (UserVehicle item in vehicleInventory.vehicles) {
				if (item.lastUpgradeInd > -1) {
					vehicleDB.UpdateSpecs (item.vehicleId, item.lastUpgradeInd);
				}
			}
		} else {
			// With no saved inventory, every vehicle priced 0 or whose id is defaultVehicle is
			// granted, and the defaultVehicle one becomes current. For each, the indices of its
			// colours priced 0 become the owned colours, and the first of them is applied, so such
			// a vehicle needs at least one free colour. ResetProfile repeats this same block.
			foreach (Vehicle item in GameManager.Instance.vehicleDB.vehicleList) {
				if (item.price.Equals (0) || item.vehicleId.Equals (defaultVehicle)) {
					var libColors = new List<int> ();
					for (var i = 0; i < item.colors.Length; i++) {
						if (item.colors [i].price == 0) {
							libColors.Add (i);
						}
					}
					// Arguments: id, upgrade index -1, the catalogue level, an empty list, the
					// free colour indices, the Color paint style and the first free colour. E.g.
					// colours priced 0, 500, 0 give libColors [0, 2], and colour 0 is applied.
					var vehicle = new UserVehicle (item.vehicleId, -1, item.level, new List<int> (), libColors, VehiclePaintStyle.Color, libColors [0]);
					vehicleInventory.vehicles.Add (vehicle);

					if (item.vehicleId.Equals (defaultVehicle)) {
						vehicleInventory.currentVehicleId = item.vehicleId;
					}
				}
			}
			SaveLocalVehicleInventory ();
		}

	}

	/// <summary>
	/// Events are keyed by string, each holding a list of UserEvent; SyncServer sends and receives
	/// this dictionary as "events".
	/// </summary>
	void GetLocalEvents () {
		if (ES2.Exists ("Etkinlikler")) {
			userEvents = Json.decode<Dictionary<string ,List<UserEvent>>> (ES2.Load<string> ("Etkinlikler"));
		}
	}

	/// <summary>
	/// Missing options are cloned from defaultOptions and record the current Screen.width and
	/// Screen.height in orgScreenSize.
	/// </summary>
	void GetLocalOptions () {
		if (ES2.Exists ("Ayarlar")) {
			options = Json.decode<UserOptions> (ES2.Load<string> ("Ayarlar"));
		} else {
			options.Clone (defaultOptions);
			options.orgScreenSize = new int[2];
			options.orgScreenSize [0] = Screen.width;
			options.orgScreenSize [1] = Screen.height;
		}
		// Saved on both paths, so the defaults exist on disk after the first launch. The stored
		// language is pushed to Localization on every load.
		SaveLocalOptions ();
		Localization.language = options.language;
	}

	void GetLocalStatics () {
		if (ES2.Exists ("Istatistik")) {
			statics = Json.decode<UserStatics> (ES2.Load<string> ("Istatistik"));
		}
	}

	/// <summary>
	/// Scores are decoded from a JSON list; SyncScores also calls this when the in-memory list is
	/// null or empty.
	/// </summary>
	void GetLocalHiScores () {
		if (ES2.Exists ("Skorlar")) {
			userHiScores = Json.decode<List<UserHiScore>> (ES2.Load<string> ("Skorlar"));
		}
	}

	/// <summary>
	/// Messages past their age limit are dropped first. The rest are ordered unread (isNew true)
	/// before read, newest date first within each group, and the dictionary is rebuilt from that
	/// sequence so its entries are inserted in that order. SaveLocalMessages applies the same
	/// ordering on every save.
	/// </summary>
	void GetLocalMessages () {
		if (ES2.Exists ("Mesajlar")) {
			messages = Json.decode<Dictionary<MsgType, Message>> (ES2.Load<string> ("Mesajlar"));
			RemoveOldMessages ();
			var sortedMsgs = messages.OrderByDescending (k => k.Value.isNew).ThenByDescending (k => k.Value.date);
			messages = sortedMsgs.ToDictionary (t => t.Key, t => t.Value);
		}
	}

	/// <summary>
	/// Removes each message for which Custom.IsPassTime returns true given its date and threeDays,
	/// that is 3 × 24 × 60 × 60 = 259200. It loops over a copy because removing from a dictionary
	/// while enumerating it throws.
	/// </summary>
	void RemoveOldMessages () {
		Dictionary<MsgType, Message> tempMsgs = new Dictionary<MsgType, Message> (messages);
		foreach (KeyValuePair<MsgType, Message> item in tempMsgs) {
			if (Custom.IsPassTime (item.Value.date, threeDays)) {
				messages.Remove (item.Key);
			}
		}
	}

	/// <summary>
	/// The stored text is decoded to a raw string-to-object map, and each entry goes through
	/// ChallengerGame.Parse. Entries that parse to null are skipped, so one bad entry does not lose
	/// the others. The keys are the six-character ids made by SaveChallengerGame.
	/// </summary>
	void GetLocalChallenges () {
		
		if (ES2.Exists ("Oyunlarim")) {
			challengerGames = new Dictionary<string, ChallengerGame> ();
			var challenges = Json.decodeObject<Dictionary<string ,object>> (Json.jsonDecode (ES2.Load<string> ("Oyunlarim")));

			foreach (KeyValuePair<string, object> item in challenges) {
				ChallengerGame obj = ChallengerGame.Parse (item.Value);
				if (obj != null) {
					challengerGames.Add (item.Key, obj);
				}
			}
		}
	}

	/// <summary>
	/// Loads a replay stored under the challenge id plus "_Replay", as written by
	/// SaveChallengerGame or DownloadWaitingChallenge, and converts it to ReplayData. Returns null
	/// if the key is missing or if either decode step yields null.
	/// </summary>
	public ReplayData GetChallengeReplay (string challengeId) {
		if (ES2.Exists (challengeId + "_Replay")) {
			var decodeObj = Json.decodeObject<object> (Json.jsonDecode (ES2.Load<string> (challengeId + "_Replay")));
			if (decodeObj != null) {
				var repObj = SavedReplayObject.Parse (decodeObj);
				if (repObj != null) {
					return repObj.toReplayData ();
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The same tolerant parse as GetLocalChallenges, but over a JSON list; entries that
	/// ChallengedGame.Parse returns as null are left out.
	/// </summary>
	void GetLocalReceivedChallenges () {
		if (ES2.Exists ("GelenMeydanOkumalar")) {
			challengedGames = new List<ChallengedGame> ();
			var challenges = Json.decodeObject<List<object>> (Json.jsonDecode (ES2.Load<string> ("GelenMeydanOkumalar")));
			
			foreach (object item in challenges) {
				ChallengedGame obj = ChallengedGame.Parse (item);
				
				if (obj != null) {
					challengedGames.Add (obj);
				}
			}
		}
	}

	/// <summary>
	/// After loading, settles results saved without a winner (winner_id 0). If the matching
	/// received challenge still exists, the result is filled in as a loss for this player and sent:
	/// challenger data comes from that challenge, this player's score is 0 and the friend is
	/// recorded as winner. If no matching challenge exists, the result is dropped. Decided results
	/// not yet marked sent are sent again. The list is then saved.
	/// </summary>
	public void GetLocalChallengeResults () {
		if (ES2.Exists ("MeydanOkumaSonuc")) {
			challengeResults = new List<ChallengeResult> ();
			challengeResults = Json.decode<List<ChallengeResult>> (ES2.Load<string> ("MeydanOkumaSonuc"));
			// Iterates a copy because unmatched results are removed from challengeResults inside
			// the loop.
			var tempResults = new List<ChallengeResult> (challengeResults);
			foreach (ChallengeResult item in tempResults) {
				if (item.winner_id == 0) {
					ChallengedGame cg = FindChallengedGame (item.server_id);
					if (cg != null) {
						item.challenger_id = cg.friend.clientId;
						item.challenger_score = cg.GetChallengerScore ();
						item.challenger_name = cg.friend.displayName;
						item.challenged_id = clientId;
						item.challenged_score = 0;
						item.challenged_name = profile.display_name;
						item.winner_id = cg.friend.clientId;
						SendChallengedGameResult (item);
					} else {
						challengeResults.Remove (item);
					}
				} else {
					if (!item.sent) {
						SendChallengedGameResult (item);
					}
				}
			}
			SaveLocalChallengeResults ();
		}
	}

	/// <summary>
	/// Linear search by server_id that returns the first match or null; FindChallengedGame below
	/// does the same over received challenges.
	/// </summary>
	public ChallengeResult FindChallengeResult (long _serverId) {
		foreach (ChallengeResult item in challengeResults) {
			if (item.server_id.Equals (_serverId)) {
				return item;
			}
		}
		return null;
	}

	public ChallengedGame FindChallengedGame (long _serverId) {
		foreach (ChallengedGame item in challengedGames) {
			if (item.server_id.Equals (_serverId)) {
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// On a first launch the player owns every track priced 0, listed by scene name.
	/// </summary>
	void GetLocalTracks () {
		if (ES2.Exists ("Bolumler")) {
			userTracks = Json.decode<List<string>> (ES2.Load<string> ("Bolumler"));
		} else {
			foreach (Track item in GameManager.Instance.tracks) {
				if (item.price.Equals (0)) {
					userTracks.Add (item.sceneName);
				}
			}
			SaveLocalTracks ();
		}
	}

	/// <summary>
	/// Used free products are stored as integer FreeOperation values; AddLocalFreeProduct fills
	/// this list.
	/// </summary>
	void GetLocalFrees () {
		if (ES2.Exists ("bedavalar")) {
			usedFreeProducts = ES2.LoadList<int> ("bedavalar");
			Utils.logObject (usedFreeProducts);
		}
	}

	/// <summary>
	/// Replaces the stored entry that shares currentChallengedGame's server_id with a new copy
	/// built from it, then saves the whole list. If no entry matches, nothing is replaced, but the
	/// list is still saved.
	/// </summary>
	public void SaveCurrentChallengedGame () {
		for (int i = 0; i < challengedGames.Count; i++) {
			if (challengedGames [i].server_id == currentChallengedGame.server_id) {
				challengedGames [i] = new ChallengedGame (currentChallengedGame);
				break;
			}
		}
		SaveLocalReceivedChallenges ();
	}

	/// <summary>
	/// Same as SaveCurrentChallengedGame, for currentChallengeResult and the results list.
	/// </summary>
	public void SaveCurrentChallengeResult () {
		for (int i = 0; i < challengeResults.Count; i++) {
			if (challengeResults [i].server_id == currentChallengeResult.server_id) {
				challengeResults [i] = new ChallengeResult (currentChallengeResult);
				break;
			}
		}
		SaveLocalChallengeResults ();
	}

	/// <summary>
	/// Stores the screen resolution only when the key is missing. In LandscapeLeft it is kept as
	/// [width, height]; in Portrait, width goes to [1] and height to [0]; in any other orientation
	/// both entries stay 0. This method never overwrites a stored value, and ResetProfile does not
	/// delete it.
	/// </summary>
	void GetNativeResolution () {
		if (!ES2.Exists ("OrjCozunurluk")) {
			int[] orgRes = new int[2];
			if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
				orgRes[0] = Screen.currentResolution.width;
				orgRes[1] = Screen.currentResolution.height;
			} else if (Screen.orientation == ScreenOrientation.Portrait) {
				orgRes[1] = Screen.currentResolution.width;
				orgRes[0] = Screen.currentResolution.height;
			}
			ES2.Save (orgRes, "OrjCozunurluk");
		}
	}

	/// <summary>
	/// Loads the ids of completed achievements and marks the achievements database to match.
	/// </summary>
	void GetLocalAchievements () {
		if (ES2.Exists ("Basarimlar")) {
			userAchievements = ES2.LoadList<string> ("Basarimlar");
			RefreshAchievements ();
		}
	}

	/// <summary>
	/// -1 is stored when no value exists yet.
	/// </summary>
	void GetLastOvertakeVehicle () {
		if (ES2.Exists ("SonOvertakeAraba")) {
			lastOvertakeVehicleIndex = ES2.Load<int> ("SonOvertakeAraba");
		} else {
			lastOvertakeVehicleIndex = -1;
			SaveLastOvertakeVehicle ();
		}
	}

	/// <summary>
	/// These three timestamp readers return 0L when their key is absent. Login and
	/// CheckNewChallenges pass the result to Custom.IsPassTime.
	/// </summary>
	long GetLastFriendSync () {
		if (ES2.Exists ("LastFriendSync")) {
			return ES2.Load<long> ("LastFriendSync");
		}
		return 0L;
	}

	long GetLastCheckChallengeTime () {
		if (ES2.Exists ("MeydanOkumaKontrolZaman")) {
			return ES2.Load<long> ("MeydanOkumaKontrolZaman");
		}
		return 0L;
	}

	long GetLastServicesSync () {
		if (ES2.Exists ("LastServicesSync")) {
			return ES2.Load<long> ("LastServicesSync");
		}
		return 0L;
	}
	

	/// <summary>
	/// Reloads the summary last written by SyncServer from its stored JSON.
	/// </summary>
	public void GetRemoteDataSummary () {
		if (ES2.Exists ("UzakProfil")) {
			remoteDataSummary = Json.decode<GameDataSummary> (ES2.Load<string> ("UzakProfil"));
		}
	}

	#endregion



	#region Reset Profile
	
	/// <summary>
	/// Deletes every stored section, rebuilds default data, reloads through OnUserBaseAwake and
	/// returns to the menu three seconds later. StartLoadingScreens shows the two messages 1.5
	/// seconds apart and then hides the overlay, so it closes after 2 × 1.5 = 3 seconds, matching
	/// the Invoke delay.
	/// </summary>
	public void ResetProfile () {
		// Cancels a GoBackToMenu still pending from an earlier reset, so two quick resets leave a
		// single scheduled return.
		CancelInvoke ("GoBackToMenu");
		ShowLoadingScreen (new string[] { "resetting_profile", "creating_new_profile" });
		social.Logout (SocialMediaName.GameServices);
		ES2.Delete ("Basarimlar");
		ES2.Delete ("MeydanOkumaSonuc");
		ES2.Delete ("MeydanOkumalar");
		ES2.Delete ("Profile_FB");
		ES2.Delete ("bedavalar");
		ES2.Delete ("OyunReplays");
		ES2.Delete ("Oyunlarim");
		ES2.Delete ("Profile_GS");
		ES2.Delete ("sonAdCheck");
		ES2.Delete ("MeydanOkumaKontrolZaman");
		ES2.Delete ("LastFriendSync");
		ES2.Delete ("SonOvertakeAraba");
		ES2.Delete ("LastServicesSync");
		ES2.Delete ("LastDownloadSummary");
		ES2.Delete ("Mesajlar");
		ES2.Delete ("Etkinlikler");
		ES2.Delete ("Finans");
		ES2.Delete ("Arkadaslar");
		ES2.Delete ("Skorlar");
		ES2.Delete ("Ayarlar");
		ES2.Delete ("Profil");
		ES2.Delete ("Istatistik");
		ES2.Delete ("Araclar");
		ES2.Delete ("ProfilResmi.png");
		ES2.Delete ("GelenMeydanOkumalar");
		ES2.Delete ("UzakProfil");
		ES2.Delete ("k_skor_sync");
		ES2.Delete ("Bolumler");

		// Finance and vehicles are rebuilt and saved here, so OnUserBaseAwake finds their keys and
		// loads these values instead of making its own defaults.
		profile = new UserProfile ();
		profile.Create (Custom.RandomUser (), SystemInfo.deviceUniqueIdentifier.ToString ());
		finance = new UserFinance (defaultMoney, defaultGold);
		SaveLocalFinance ();

		vehicleInventory = new VehicleInventory ();
		vehicleInventory.vehicles = new List<UserVehicle> ();
		foreach (Vehicle item in GameManager.Instance.vehicleDB.vehicleList) {
			if (item.price.Equals (0) || item.vehicleId.Equals (defaultVehicle)) {
				var libColors = new List<int> ();
				for (var i = 0; i < item.colors.Length; i++) {
					if (item.colors [i].price == 0) {
						libColors.Add (i);
					}
				}
				var vehicle = new UserVehicle (item.vehicleId, -1, item.level, new List<int> (), libColors, VehiclePaintStyle.Color, libColors [0]);
				vehicleInventory.vehicles.Add (vehicle);

				if (item.vehicleId.Equals (defaultVehicle)) {
					vehicleInventory.currentVehicleId = item.vehicleId;
				}
			}
		}
		SaveLocalVehicleInventory ();

		// Empty achievements and free products are saved so their keys exist again before the
		// reload.
		userAchievements = new List<string> ();
		SaveLocalAchievements ();

		usedFreeProducts = new List<int> ();
		ES2.Save (usedFreeProducts, "bedavalar");

		// Awake keeps what is in memory when a key is missing, so these sections are emptied here.
		userTracks = new List<string> ();
		userEvents = new Dictionary<string, List<UserEvent>> ();
		messages = new Dictionary<MsgType, Message> ();
		statics = new UserStatics ();
		userHiScores = new List<UserHiScore> ();
		friends = new List<UserFriend> ();
		challengerGames = new Dictionary<string, ChallengerGame> ();
		challengedGames = new List<ChallengedGame> ();
		challengeResults = new List<ChallengeResult> ();
		profilePhoto = null;

		// Reloads through the normal start-up path. Sections whose keys are gone keep the empty
		// values set just above.
		OnUserBaseAwake ();
		
		// Return to Main Menu
		Invoke ("GoBackToMenu", 3);
	}

	/// <summary>
	/// Runs via Invoke from ResetProfile; it steps back in the menu and shows the profile-reset
	/// notice.
	/// </summary>
	void GoBackToMenu () {
		MenuManager.Instance.GoBack (true);
		TopMsgUI.Instance.Message (TopMsgType.Info, "OKAY", "profile_resetted", string.Empty, true);
	}
	
	/// <summary>
	/// A null array shows nothing; otherwise each message stays for 1.5 seconds before the overlay
	/// is hidden.
	/// </summary>
	public void ShowLoadingScreen (string[] msgs) {
		if (msgs == null)
			return;
		
		StartCoroutine (StartLoadingScreens (msgs));
	}
	
	/// <summary>
	/// Each message is raised with OnSomethingLoading(true, ...), and the final call with false
	/// closes the overlay.
	/// </summary>
	IEnumerator StartLoadingScreens (string[] msgs) {
		foreach (string msg in msgs) {
			Delegates.OnSomethingLoading (true, msg, string.Empty, 1f, false, 5f);
			yield return Yielders.Get (1.5f);
		}
		Delegates.OnSomethingLoading (false, string.Empty, string.Empty, 1f, true, 5f);
	}
	
	#endregion



	// SAVE FUNCTIONS ******************************************
	#region Save Local

	public void SaveLocalProfile () {
		ES2.Save (Json.encode (profile), "Profil");
	}

	/// <summary>
	/// Does nothing while profilePhoto is null, so a previously saved image stays on disk.
	/// </summary>
	public void SaveLocalProfilePhoto () {
		if (profilePhoto != null) {
			ES2.SaveImage (profilePhoto, "ProfilResmi.png");
		}
	}
	
	public void SaveLocalFriends () {
		ES2.Save (Json.encode (friends), "Arkadaslar");
	}
	
	public void SaveLocalFinance () {
		ES2.Save (Json.encode (finance), "Finans");		
	}
	
	public void SaveLocalVehicleInventory () {
		ES2.Save (Json.encode (vehicleInventory), "Araclar");
	}

	public void SaveLocalStatics () {
		ES2.Save (Json.encode (statics), "Istatistik");
	}
	
	public void SaveLocalEvents () {
		ES2.Save (Json.encode (userEvents), "Etkinlikler");
	}
	
	public void SaveLocalOptions () {
		ES2.Save (Json.encode (options), "Ayarlar");
	}
	
	public void SaveLocalHiScores () {
		ES2.Save (Json.encode (userHiScores), "Skorlar");
	}
	
	/// <summary>
	/// Reorders unread first, then newest, before encoding, so the stored order matches what
	/// GetLocalMessages produces after loading.
	/// </summary>
	public void SaveLocalMessages () {
		var sortedMsgs = messages.OrderByDescending (k => k.Value.isNew).ThenByDescending (k => k.Value.date);
		messages = sortedMsgs.ToDictionary (t => t.Key, t => t.Value);
		ES2.Save (Json.jsonEncode (messages), "Mesajlar");
	}
	
	public void SaveLocalChallenges () {
		ES2.Save (Json.encode (challengerGames), "Oyunlarim");
	}
	
	public void SaveLocalReceivedChallenges () {
		ES2.Save (Json.encode (challengedGames), "GelenMeydanOkumalar");
	}

	public void SaveLocalTracks () {
		ES2.Save (Json.encode (userTracks), "Bolumler");
	}

	/// <summary>
	/// Achievements, the last overtake index and free products are saved as native ES2 values, not
	/// as JSON strings.
	/// </summary>
	public void SaveLocalAchievements () {
		ES2.Save (userAchievements, "Basarimlar");
	}
	
	public void SaveLastOvertakeVehicle () {
		ES2.Save (lastOvertakeVehicleIndex, "SonOvertakeAraba");
	}

	/// <summary>
	/// Files currentChallengerGame under a random six-character id, drawing again until the id is
	/// not already a key. When currentReplayData converts to a non-null object, the replay is
	/// stored under that id plus "_Replay". Finally the challenge map is saved.
	/// </summary>
	public void SaveChallengerGame () {
		string c_id = string.Empty;
		do {
			c_id = Custom.GetRandomStr (true, true, 6);
		} while (challengerGames.ContainsKey (c_id));
		challengerGames.Add (c_id, currentChallengerGame);
		SavedReplayObject repObj = currentReplayData.toSavedReplayObject ();
		if (repObj != null) {
			ES2.Save (Json.encode (repObj), c_id + "_Replay");
		}
		SaveLocalChallenges ();

	}
	
	/// <summary>
	/// These stamp the current UTC time under their keys; Login and CheckNewChallenges read them
	/// back to space out syncs.
	/// </summary>
	void UpdateLastFriendSync () {
		ES2.Save (Custom.UtcTimestampNow (), "LastFriendSync");
	}
	
	void UpdateCheckChallengeTime () {
		ES2.Save (Custom.UtcTimestampNow (), "MeydanOkumaKontrolZaman");
	}
	
	void UpdateLastServicesSync () {
		ES2.Save (Custom.UtcTimestampNow (), "LastServicesSync");
	}

	public void SaveLocalChallengeResults () {
		ES2.Save (Json.encode (challengeResults), "MeydanOkumaSonuc");
	}
	
	void SaveRemoteDataSummary () {
		ES2.Save (Json.encode (remoteDataSummary), "UzakProfil");
	}
	
	#endregion

	// SERVER UPDATE FUNCTIONS ******************************************

	public void AddLocalFreeProduct(MarketBedava bedava) {
		// Parses the product's enumTip as a FreeOperation name and records its integer value once;
		// a name not in the enum makes Enum.Parse throw. A value already recorded is not added
		// again, and the list is saved only when it grows.
		int itemKind = (int)Enum.Parse (typeof(FreeOperation), bedava.enumTip);
		if (!usedFreeProducts.Contains(itemKind)) {
			usedFreeProducts.Add(itemKind);
			ES2.Save (usedFreeProducts, "bedavalar");
		}
	}

	/// <summary>
	/// True while the product's FreeOperation value has not been recorded by AddLocalFreeProduct.
	/// </summary>
	public bool CanUseFreeProduct(MarketBedava m_free) {
		int itemKind = (int)Enum.Parse (typeof(FreeOperation), m_free.enumTip);
		return !usedFreeProducts.Contains(itemKind);
	}

	/// <summary>
	/// Passes the mode type's ToString text, the track and the results to the stats, then saves
	/// them.
	/// </summary>
	public void UpdateStatics (Type m_mode, string m_track, LevelResults m_gameResults) {
		statics.UpdateStats (m_mode.ToString (), m_track, m_gameResults);
		SaveLocalStatics ();
	}

	/// <summary>
	/// Server login is judged only by a non-zero client_id, which is saved with the profile and so
	/// survives restarts.
	/// </summary>
	public bool IsServerLoggedIn () {
		return !profile.client_id.Equals (0);
	}

	public bool IsServiceLoggedIn () {
		return social.isServiceLoggedIn;
	}

	public bool IsGsLoggedIn () {
		return social.isGSLoggedIn;
	}

	/// <summary>
	/// Both checks reduce to client_id being 0, so this returns the negation of IsServerLoggedIn.
	/// </summary>
	public bool isFirstLogin () {
		return !this.IsServerLoggedIn () && profile.client_id.Equals(0);
	}

	public void LogoutService (SocialMediaName _media = SocialMediaName.GameServices) {
		social.Logout (_media);
	}

	/// <summary>
	/// Only saves the profile; client_id is left as it is.
	/// </summary>
	public void LogoutServer () {
		SaveLocalProfile ();
	}

	/// <summary>
	/// Returns at once when GameServices is disabled in the options or a login is already being
	/// polled. For GameServices it decides from the stored times, against servicesSyncTime and
	/// friendSyncTime, whether scores and achievements sync and whether friends reload. The friend
	/// time is stamped here, before the login result is known. The optional action gets _score only
	/// after a finished login, and only if _score is above 0.
	/// </summary>
	public void Login (SocialMediaName media = SocialMediaName.GameServices, Action<long> action = null, long _score = 0) {
		if (media == SocialMediaName.GameServices && !options.gameservices) {
			return;
		}
		Custom.DebugLog ("LOGIN "+ media.ToString () + " CAGRILDI. loginInprogress: " + loginInProgress, Custom.DebugType.None);
		if (loginInProgress) 
			return;

		if (media.Equals (SocialMediaName.GameServices)) {
			gameServices.shouldSyncServices = Custom.IsPassTime (this.GetLastServicesSync (), servicesSyncTime);
			gameServices.shouldGetFriends = Custom.IsPassTime (GetLastFriendSync (), friendSyncTime);
			if (gameServices.shouldGetFriends) {
				UpdateLastFriendSync ();
			}
			Custom.DebugLog ("LOGIN: shouldSyncServices  " + gameServices.shouldSyncServices + " shouldGetFriends: " + gameServices.shouldGetFriends, Custom.DebugType.None);
		}

		// The service login is started with no callback; CheckIfServiceLoginFinished detects
		// completion by polling.
		social.Login (media, null);

		StartCoroutine (CheckIfServiceLoginFinished (media, action, _score));

	}
	
	/// <summary>
	/// Polls the service login. Each pass takes 0.01 off a 10.0 budget and waits on
	/// Yielders.WaitForRealSeconds(0.01f), so it gives up after about 1000 passes. On timeout it
	/// clears loginInProgress, reports the current login state, signals game services not ready,
	/// hides the overlay and aborts the login. On completion it syncs scores and achievements when
	/// logged in and due, and starts RemoteLogin if the service returned a profile.
	/// </summary>
	IEnumerator CheckIfServiceLoginFinished (SocialMediaName media, Action<long> action = null, long _score = 0) {
		float waitSeconds = 10.0f;
		if (firstConnect && !social.isLoggedIn(media) && Delegates.OnSomethingLoading != null) {
			Delegates.OnSomethingLoading (true, "connecting_to_server", string.Empty, 0.90f, false, 5f);
		}
		firstConnect = false;
		while (true) {
			waitSeconds -= 0.01f;

			if (waitSeconds <= 0) {
				Custom.DebugLog (media + " SERVİS LOGIN SÜRESİ BİTTİ. Bağlandık mı: " + social.isLoggedIn (media), Custom.DebugType.None);
				loginInProgress = false;
				if (Delegates.OnLoggedIn != null) {
					Delegates.OnLoggedIn (social.isLoggedIn (media));
				}
				if (Delegates.OnGameServicesReady != null) {
					Delegates.OnGameServicesReady (false);
				}
				if (Delegates.OnSomethingLoading != null) {
					Delegates.OnSomethingLoading (false, string.Empty, string.Empty, 1f, true, 5f);
				}
				gameServices.AbortLogin ();
				yield break;
			}

			if (social.isLoginFinished (media)) {
				loginInProgress = false;

				if (Delegates.OnServiceLoggedIn != null) {
					Delegates.OnServiceLoggedIn (media, social.isLoggedIn (media));
				}
				if (social.isLoggedIn (media) && gameServices.shouldSyncServices) {
					SyncScores ();
					SyncAchievements ();
				}
				if (Delegates.OnSomethingLoading != null) {
					Delegates.OnSomethingLoading (false, string.Empty, string.Empty, 1f, true, 5f);
				}
				// RemoteLogin runs only when the service produced a profile;
				// OnGameServicesReady(true) is raised right after it starts, before the server
				// answers.
				if (social.serviceProfile (media) != null) {
					loginCoroutine = RemoteLogin (social.serviceProfile (media), media);
					StartCoroutine (loginCoroutine);
					if (Delegates.OnGameServicesReady != null) {
						Delegates.OnGameServicesReady (true);
					}
				}
				
				if (Delegates.OnLoggedIn != null) {
					Delegates.OnLoggedIn (social.isLoggedIn (media));
				}
				if (action != null && _score > 0) {
					action (_score);
				}
				yield break;
			}
			// Set on every unfinished pass, so Login rejects new calls until this coroutine clears
			// it on either exit.
			loginInProgress = true;
			yield return StartCoroutine (Yielders.WaitForRealSeconds (0.01f));
		}
	}
	
	/// <summary>
	/// Sets each achievement's completed flag from userAchievements and copies it to the entry with
	/// the same id in achievementById, keeping both views of the database in step.
	/// </summary>
	void RefreshAchievements () {
		foreach (Achievement item in achievementsDB.achievements) {
			item.completed = userAchievements.Contains (item.achievementId);
			if (achievementsDB.achievementById.ContainsKey (item.achievementId)) {
				achievementsDB.achievementById [item.achievementId].completed = item.completed;
			}
		}
	}
	
	/// <summary>
	/// Merges local high scores with the service leaderboards. Local scores are first keyed by
	/// leaderboard id; for each id the first score is kept, and scores with no id are skipped. If
	/// both sides have a score, Custom.GetBestScore picks one: a pick equal to the service score is
	/// written locally, any other pick is submitted. A score only on the service is added locally
	/// for its track, and one only held locally is submitted. The sync time and scores are then
	/// saved.
	/// </summary>
	public void SyncScores () {
		gameServices.isScoresCallFinished = true;
		try {
			Custom.DebugLog ("SKOR SENKRONIZASYONU", Custom.DebugType.GameServices);
			if (userHiScores == null || userHiScores.Count == 0) {
				GetLocalHiScores ();
			}
			Dictionary<string, UserHiScore> tempHiscores = new Dictionary<string, UserHiScore> ();
			foreach (UserHiScore item in userHiScores) {
				string leaderboardId = GetLeaderboardId (item.scoreType, item.sceneName);
				if (string.IsNullOrEmpty (leaderboardId)) {
					continue;
				}
				if (!string.IsNullOrEmpty(leaderboardId) && !tempHiscores.ContainsKey (leaderboardId)) {
					tempHiscores.Add (leaderboardId, item);
				}
			}

			foreach (Leaderboard leader in leaderboards) {
				long gameDataScore = 0;
				long serviceScore = 0;
				if (gameServices.playerLeaderScores.ContainsKey (leader.leaderboardId) && tempHiscores.ContainsKey (leader.leaderboardId)) {
					gameDataScore = tempHiscores [leader.leaderboardId].score;
					serviceScore = gameServices.playerLeaderScores [leader.leaderboardId];

					// E.g. local 52 and service 48: if GetBestScore returns 48, the local record
					// becomes 48 via UpdateHiScore; if it returns 52, 52 is submitted.
					long tempScore = Custom.GetBestScore (leader.scoreType, gameDataScore, serviceScore);

					if (tempScore.Equals (serviceScore)) {
						tempHiscores [leader.leaderboardId].score = tempScore;
						GameManager.Instance.UpdateHiScore (tempHiscores [leader.leaderboardId]);
					} else {
						gameServices.SubmitScore (tempScore, leader.leaderboardId, true);
					}
				} else if (gameServices.playerLeaderScores.ContainsKey (leader.leaderboardId)) {
					string trackName = leaderboardsDB.GetTrackNameByLeaderboardId (leader.leaderboardId);
					serviceScore = gameServices.playerLeaderScores [leader.leaderboardId];
					Custom.DebugLog ("hi score prefse eklenecek: " + trackName + " => " + serviceScore, Custom.DebugType.None);
					GameManager.Instance.AddHiScore (trackName, leader.scoreType, serviceScore);
				} else if (tempHiscores.ContainsKey (leader.leaderboardId)) {
					gameDataScore = tempHiscores [leader.leaderboardId].score;
					gameServices.SubmitScore (gameDataScore, leader.leaderboardId, true);
				}

			}
			UpdateLastServicesSync ();
			SaveLocalHiScores ();
		
		} catch (Exception e) {
			// Any exception is logged and swallowed; in that case neither the sync time nor the
			// scores are saved.
			Custom.DebugLog ("SKOR SENKRONIZASYON HATALI: " + e, Custom.DebugType.None);
			gameServices.isScoresCallFinished = true;
		}
	}
	
	/// <summary>
	/// Reconciles achievements in both directions. An achievement completed on the service, known
	/// to the local database and missing locally is added to userAchievements. One already in
	/// userAchievements is marked completed and sent to the service. With an empty service list
	/// nothing changes, but the list is still saved and the database refreshed.
	/// </summary>
	public void SyncAchievements () {
		Custom.DebugLog ("SyncAchievements()", Custom.DebugType.GameServices);

		if (gameServices.allAchievements.Count > 0) {
			foreach (KeyValuePair<string, Achievement> item in gameServices.allAchievements) {
				if (achievementsDB.achievementById.ContainsKey (item.Key) && item.Value.completed && !userAchievements.Contains (item.Key)) {
					Custom.DebugLog ("ACHIVEMENT KULLANICIYA EKLENECEK:" + item.Key + " " + item.Value.title, Custom.DebugType.GameServices);
					userAchievements.Add (item.Key);
				} else if (userAchievements.Contains (item.Key)) {
					Custom.DebugLog ("ACHIVEMENT AÇILACAK:" + item.Key + " " + item.Value.title, Custom.DebugType.GameServices);
					item.Value.completed = true;
					gameServices.CompleteAchievement (item.Key, false);
				}
			}
		}

		SaveLocalAchievements ();
		RefreshAchievements ();
	}

	/// <summary>
	/// Registers the player with the game server after a service login. It stops if game services
	/// are not logged in. It skips the server, checking challenges instead, when already logged in
	/// with an id for this medium and a recent sync. A game-services account that differs from the
	/// stored gs_id is refused with an error. On success the server's profile and friends replace
	/// the local ones, and a first server login runs a read sync before challenges are checked.
	/// </summary>
	public IEnumerator RemoteLogin (ServiceUserProfile _serviceProfile, SocialMediaName _media) {
		
		if (!IsGsLoggedIn ()) {
			Custom.DebugLog ("RemoteLogin () Durduruldu, hicbir servise girmedi", Custom.DebugType.ServerLogin);
			yield break;
		}

		string serviceUserId = _media.Equals (SocialMediaName.GameServices) ? 
			this.profile.gs_id : this.profile.fb_id;
		
		// All three must hold to skip the server: a non-zero client_id, a stored id for this
		// medium (gs_id for GameServices, fb_id otherwise) and Custom.IsPassTime returning false
		// for profile.last_sync against serverSyncTime.
		if (IsServerLoggedIn () &&
			!string.IsNullOrEmpty (serviceUserId) && 
			!Custom.IsPassTime (profile.last_sync, serverSyncTime)
		) {
			Custom.DebugLog ("sunucuya baglanmayacagiz, sync suresi dolmadi.", Custom.DebugType.ServerLogin);
			StartCoroutine (CheckNewChallenges ());
			yield break;
		}


		// The service profile is posted as "service_profile", so a null friend array is replaced
		// by an empty one before it goes out.
		if (_serviceProfile.friendIds == null) {
			_serviceProfile.friendIds = new string[0];
		}

		if (_media == SocialMediaName.GameServices) {
			if (string.IsNullOrEmpty (_serviceProfile.email)) {
				gameServices.TryGetEmail ();
				// Waits while the e-mail lookup runs, for at most about 30 frames (3.0 less 0.1
				// per frame). The e-mail is then copied from gameServices whether or not the
				// lookup finished.
				float waitSec = 3.0f;
				while (gameServices.isTryLoadingMail && waitSec > 0) {
					waitSec -= 0.1f;
					yield return null;
				}
				_serviceProfile.email = gameServices.profile.email;
			}
			// A stored gs_id that differs from the signed-in player means another account. An
			// error naming the stored username, or else the stored name, is shown if either
			// exists, and the login stops without contacting the server.
			if (!string.IsNullOrEmpty (profile.gs_id) && !profile.gs_id.Equals (_serviceProfile.playerId)) {
				var accountName = string.Empty;
				if (!string.IsNullOrEmpty (profile.gs_username)) {
					accountName = profile.gs_username;
				} else if (!string.IsNullOrEmpty (profile.gs_name)) {
					accountName = profile.gs_name;
				}
				if (!string.IsNullOrEmpty (accountName)) {
					TopMsgUI.Instance.Message (TopMsgType.Error, "login_error_title", "login_error_msg", accountName);
				}
				yield break;
			} else if (string.IsNullOrEmpty (profile.gs_id) || profile.gs_id.Equals (_serviceProfile.playerId)) {
				if (string.IsNullOrEmpty (profile.gs_name)) {
					profile.gs_name = _serviceProfile.displayName ?? _serviceProfile.username;
				} else {
					_serviceProfile.displayName = profile.gs_name;
				}
				if (string.IsNullOrEmpty (profile.gs_username) && !string.IsNullOrEmpty (_serviceProfile.username)) {
					profile.gs_username = _serviceProfile.username;
				}
			} 
		}

			
		Custom.DebugLog ("RemoteLogin () Cagirildi", Custom.DebugType.ServerSync);
		
		// Posted as a signed form: the fields are serialised into "data", and form.GetToken with
		// serverSignature becomes "token". Every server call in this class builds its request the
		// same way.
		ServerForm form = new ServerForm ();
		form.AddField ("client_id", profile.client_id);
		form.AddField ("gs_id", profile.gs_id);
		form.AddField ("fb_id", profile.fb_id);
		form.AddField ("device_id", profile.device_id);
		form.AddField ("service_profile", _serviceProfile);
		form.AddField ("source", _media.ToString ());
		form.AddField ("v", appVersion);
		form.AddField ("bundle", bundle);
		
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("data", form.GetForm ());
		wwwForm.AddField ("token", form.GetToken (serverSignature));
		UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Post ("https://driveline-api.example/Profile/user_login.php", wwwForm);
		yield return request.Send ();
		// When CheckWWError reports a failed request, the login flag is cleared and the coroutine
		// ends.
		if (CheckWWError (request, Custom.DebugType.ServerLogin, true, true)) {
			loginInProgress = false;
			StopCoroutine (loginCoroutine);
			yield break;
		}
		ServerResponse serverResponse = GetServerResponseObj (request.downloadHandler.text);
		if (serverResponse == null) {
			Custom.DebugLog ("SUNUCUDAN CEVAP GELMEDi", Custom.DebugType.ServerLogin);
			StopCoroutine (loginCoroutine);
			yield break;
		}
		Dictionary <string, object> response = serverResponse.data;
		if (!CheckServerHandshake (ref serverResponse, Custom.DebugType.ServerLogin)) {
			loginInProgress = false;
			StopCoroutine (loginCoroutine);
			yield break;
		}
		// Read before the profile is replaced: true when this device had no client_id yet, so only
		// a first server login leads to the read sync below.
		bool goToSync = !IsServerLoggedIn ();

		UserProfile serverProfile = new UserProfile ();
		object server_profile = null;
		if (response.TryGetValue ("profile", out server_profile)) {
			serverProfile = Json.decodeObject<UserProfile> (server_profile);
		}
		Custom.DebugLog ("SUNUCUDAN DONEN PROFIl: ", Custom.DebugType.None);
		Utils.logObject (serverProfile);
		
		List<UserFriend> serverFriends = new List<UserFriend> ();
		object server_friends = null;
		if (response.TryGetValue ("friends", out server_friends)) {
			serverFriends = Json.decodeObject<List<UserFriend>> (server_friends);
		}
		Custom.DebugLog ("SUNUCUDAN DONEN ARKADASLAR: ", Custom.DebugType.None);
		Utils.logObject (serverFriends);
		
		// The server profile is adopted only when it carries a non-zero client_id, and from then
		// on IsServerLoggedIn is true. A service photo is taken only if there is no local one.
		if (serverProfile != null && serverProfile.client_id != 0) {
			this.profile = serverProfile;
			this.profile.display_name = serverProfile.display_name;

			if ((profilePhoto == null) && (social.profilePhotoTemp (_media) != null)) {
				profilePhoto = social.profilePhotoTemp (_media);
				SaveLocalProfilePhoto ();
			}
			if (Delegates.OnLoggedIn != null) {
				Delegates.OnLoggedIn (true);
			}
			SaveLocalProfile ();
		}
		
		// An empty or absent friend list from the server leaves the local list untouched.
		if (serverFriends != null && serverFriends.Count > 0) {
			this.friends = new List<UserFriend> (serverFriends);
			SaveLocalFriends ();
		}
		
		loginInProgress = false;

		// Yields one frame before the follow-up sync and challenge check.
		yield return null;
		if (goToSync)
			SendSyncServer (true, ServerSyncType.Read, null);
		StartCoroutine (CheckNewChallenges ());
	}

	/// <summary>
	/// Read sync with recovery, so the server copy overwrites local progress; does nothing before a
	/// server login.
	/// </summary>
	public void Recover () {
		if (!IsServerLoggedIn ()) {
			Custom.DebugLog ("KULLANICI GiRiS YAPMAMIS", Custom.DebugType.ServerSync);
			return;
		}
		SendSyncServer (true, ServerSyncType.Read, null);
	}

	/// <summary>
	/// Starts SyncServer only when logged in to the server; syncDataTypes picks which sections are
	/// sent, and null means all.
	/// </summary>
	public void SendSyncServer (bool m_recover, ServerSyncType syncType, SyncDataType[] syncDataTypes = null) {

		if (!IsServerLoggedIn ()) {
			Custom.DebugLog ("KULLANICI GiRiS YAPMAMIS", Custom.DebugType.ServerSync);
			return;
		}
		
		StartCoroutine (SyncServer (m_recover, syncType, syncDataTypes));
	}
	
	/// <summary>
	/// Sends the profile and chosen sections, then builds remoteUser and remoteDataSummary from the
	/// reply. Each section starts as the first-launch default (default money and gold, free
	/// vehicles, free tracks) and is replaced by the server's copy when it is present and decodes.
	/// The summary is saved and given to the menu. Local progress is overwritten only when
	/// m_recover is true, and OnServerSyncCompleted fires only after a sync or recover button
	/// press.
	/// </summary>
	IEnumerator SyncServer (bool m_recover, ServerSyncType syncType, SyncDataType[] syncDataTypes) {

		if (!IsServerLoggedIn ()) {
			Custom.DebugLog ("KULLANICI GiRiS YAPMAMIS", Custom.DebugType.ServerSync);
			yield break;
		}

		if (syncDataTypes == null) {
			syncDataTypes = new SyncDataType[]{ SyncDataType.All };
		}

		ServerForm form = new ServerForm ();
		form.AddField ("profile", profile);

		// The profile always goes. Finance, vehicles, statics, scores and tracks go when listed or
		// when All is present; events go only with All. E.g. { Finance, Tracks } sends profile,
		// finance and tracks.
		if (syncDataTypes.ToList ().Contains (SyncDataType.All) || syncDataTypes.ToList ().Contains (SyncDataType.Finance)) {
			form.AddField ("finance", finance);
		}
		if (syncDataTypes.ToList ().Contains (SyncDataType.All) || syncDataTypes.ToList ().Contains (SyncDataType.Vehicles)) {
			form.AddField ("vehicle_inventory", vehicleInventory);
		}
		if (syncDataTypes.ToList ().Contains (SyncDataType.All) || syncDataTypes.ToList ().Contains (SyncDataType.Statics)) {
			if (statics != null) {
				form.AddField ("statics", statics);
			}
		}
		if (syncDataTypes.ToList ().Contains (SyncDataType.All) || syncDataTypes.ToList ().Contains (SyncDataType.HiScores)) {
			form.AddField ("hiscores", userHiScores);
		}
		if (syncDataTypes.ToList ().Contains (SyncDataType.All) || syncDataTypes.ToList ().Contains (SyncDataType.Tracks)) {
			form.AddField ("tracks", userTracks);
		}
		if (syncDataTypes.ToList ().Contains (SyncDataType.All)) {
			form.AddField ("events", userEvents);
		}

		form.AddField ("s", Custom.ToString (syncType, false, false));
		form.AddField ("v", appVersion);
		form.AddField ("bundle", bundle);
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("data", form.GetForm ());
		wwwForm.AddField ("token", form.GetToken (serverSignature));
		UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Post ("https://driveline-api.example/Profile/user_sync.php", wwwForm);
		yield return request.Send ();
		if (CheckWWError (request, Custom.DebugType.ServerSync, false, true)) {
			StopCoroutine (SyncServer (m_recover, syncType, syncDataTypes));
			yield break;
		}
		ServerResponse serverResponse = GetServerResponseObj (request.downloadHandler.text);
		if (serverResponse == null) {
			Custom.DebugLog ("Sunucudan bos cevap geldi", Custom.DebugType.ServerSync);
			yield break;
		}
		Dictionary <string, object> response = serverResponse.data;
		if (!CheckServerHandshake (ref serverResponse, Custom.DebugType.ServerSync)) {
			yield break;
		}

		// Friends are replaced only by a non-empty server list and, unlike RemoteLogin, not saved
		// here.
		List<UserFriend> serverFriends = new List<UserFriend> ();
		object server_friends = null;
		if (response.TryGetValue ("friends", out server_friends)) {
			serverFriends = Json.decodeObject<List<UserFriend>> (server_friends);
			if (serverFriends != null && serverFriends.Count > 0) {
				this.friends = new List<UserFriend> (serverFriends);
			}
		}
		// serverdan data her alındığında sync edilmiş timeı güncelle

		profile.last_sync = Custom.UtcTimestampNow ();
		SaveLocalProfile ();

		// Both are rebuilt from scratch on every sync, so nothing from an earlier reply carries
		// over.
		remoteUser = new RemoteUser ();
		remoteDataSummary = new GameDataSummary ();

		UserFinance remoteFinance = new UserFinance ();
		remoteFinance.money = defaultMoney;
		remoteFinance.gold = defaultGold;
		object responseFinance = new UserFinance ();
		if (response.TryGetValue ("finance", out responseFinance)) {
			UserFinance tempFinance = Json.decodeObject<UserFinance> (responseFinance);
			if (tempFinance != null) {
				remoteFinance = tempFinance;
			}
		}
		remoteUser.finance = remoteFinance;
		remoteDataSummary.money = remoteFinance.money;
		remoteDataSummary.gold = remoteFinance.gold;


		// Without a "vehicles" entry, the count is the number of free or default vehicles, each
		// given one colour from FindFreeVehicleColor; e.g. three such vehicles give 3. A decoded
		// server inventory replaces them and its own count is used instead.
		int remoteVehicleCount = 0;
		// default values to remote ->

		foreach (Vehicle item in GameManager.Instance.vehicleDB.vehicleList) {
			if (item.price.Equals (0) || item.vehicleId.Equals (defaultVehicle)) {
				UserVehicle v = new UserVehicle ();
				v.colors = new List<int> ();
				v.colors.Add (GameManager.Instance.FindFreeVehicleColor (item.vehicleId));
				v.currentLevel = item.level;
				v.currentPaintStyle = VehiclePaintStyle.Color;
				v.currentStyleId = 0;
				v.lastUpgradeInd = -1;								
				v.vehicleId = item.vehicleId;
				remoteUser.vehicleInventory.vehicles.Add (v);
				remoteUser.vehicleInventory.currentVehicleId = defaultVehicle;
				remoteVehicleCount++;
			}
		}
		object responseVehicles = null;
		if (response.TryGetValue ("vehicles", out responseVehicles)) {
			VehicleInventory tempVehicles = Json.decodeObject<VehicleInventory> (responseVehicles);
			if (tempVehicles != null) {
				remoteUser.vehicleInventory = tempVehicles;
				remoteVehicleCount = tempVehicles.vehicles.Count;
			}
		}
		remoteDataSummary.vehicleCount = remoteVehicleCount;




		// The same for tracks: free tracks by scene name, unless the server sends its own list.
		int remoteTrackCount = 0;
		foreach (Track item in GameManager.Instance.tracks) {
			if (item.price.Equals (0)) {
				remoteUser.userTracks.Add (item.sceneName);
				remoteTrackCount++;
			}
		}
		object responseTracks = null;
		if (response.TryGetValue ("tracks", out responseTracks)) {
			List<string> tempTracks = Json.decodeObject<List<string>> (responseTracks);
			if (tempTracks != null) {
				remoteUser.userTracks = new List<string> (tempTracks);
				remoteTrackCount = tempTracks.Count;
			}
		}
		remoteDataSummary.trackCount = remoteTrackCount;

		// Statics and events keep remoteUser's own values when decoding yields null.
		object responseStatics = null;
		if (response.TryGetValue ("statics", out responseStatics)) {
			remoteUser.statics = Json.decodeObject<UserStatics> (responseStatics) ?? remoteUser.statics;
		}
		object responseEvents = null;
		if (response.TryGetValue ("events", out responseEvents)) {
			remoteUser.userEvents = Json.decodeObject<Dictionary<string, List<UserEvent>>> (responseEvents) ?? remoteUser.userEvents;
		}


		// best times
		remoteDataSummary.bestTime = 0L;
		remoteDataSummary.bestDrift = 0L;
		remoteDataSummary.bestDistance = 0L;
		// Best values start at 0, and for each score type the last matching entry in the server
		// list wins; e.g. TimeTrial entries 80 then 65 leave bestTime at 65.
		object remoteHiscores = null;
		if (response.TryGetValue ("hiscores", out remoteHiscores)) {
			List<UserHiScore> remoteTempScores = Json.decodeObject<List<UserHiScore>> (remoteHiscores);
			if (remoteTempScores != null) {
				remoteUser.userHiScores = new List<UserHiScore> (remoteTempScores);
				foreach (UserHiScore item in remoteTempScores) {
					if (item.scoreType.Equals (ScoreType.TimeTrial)) {
						remoteDataSummary.bestTime = item.score;
					} else if (item.scoreType.Equals (ScoreType.Distance)) {
						remoteDataSummary.bestDistance = item.score;
					} else if (item.scoreType.Equals (ScoreType.Drift)) {
						remoteDataSummary.bestDrift = item.score;
					}
				}
			}
		}

		// Cast directly to bool; the fresh summary keeps its default when the key is absent.
		object isDifferentObj = null;
		if (response.TryGetValue ("diff_state", out isDifferentObj)) {
			remoteDataSummary.isDifferent = (bool)isDifferentObj;
		}
		// Stamped and saved whether or not the recovery below runs.
		remoteDataSummary.last_sync = Custom.UtcTimestampNow ();
		this.SaveRemoteDataSummary ();
		// The cloud column of the recover window (SyncProgressWindow) shows this copy.
		if (MenuManager.Instance != null) {
			MenuManager.Instance.syncRemoteProgress = new SyncDisplayData { userName = profile.display_name, money = remoteFinance.money, gold = remoteFinance.gold,
				vehicles = remoteVehicleCount, tracks = remoteTrackCount, careerProgress = GameManager.Instance.GetCareerProgress (remoteUser.userEvents) };
		}
		// Recovering replaces local finance, vehicles, statics, scores, tracks and career events with the remote
		// copy and saves them. Without it, the data is only summarised for the UI.
		if (m_recover) {
			OverrideProgress ();
		}
		if (MenuManager.Instance != null) {
			if (MenuManager.Instance.syncProfileButtonClicked || MenuManager.Instance.recoverProfileButtonClicked) {
				if (Delegates.OnServerSyncCompleted != null) {
					Delegates.OnServerSyncCompleted ();
				}
			}
		}

		yield return null;
	}

	/// <summary>
	/// Replaces the six progress sections with the remote copy, saves each, and stamps and saves
	/// last_sync.
	/// </summary>
	void OverrideProgress () {
		finance = remoteUser.finance;
		vehicleInventory = remoteUser.vehicleInventory;
		statics = remoteUser.statics;
		userHiScores = remoteUser.userHiScores;
		userTracks = remoteUser.userTracks;
		userEvents = remoteUser.userEvents;
		SaveLocalHiScores ();
		SaveLocalFinance ();
		SaveLocalVehicleInventory ();
		SaveLocalStatics ();
		SaveLocalEvents ();
		SaveLocalTracks ();

		profile.last_sync = Custom.UtcTimestampNow ();
		SaveLocalProfile ();
	}

	/// <summary>
	/// Only GameServices friend photos are loaded; other media do nothing.
	/// </summary>
	public void GetFriendPhoto (string mediaId, SocialMediaName media, UITexture uiTexture) {
		if (media.Equals (SocialMediaName.GameServices)) {
			social.gameServices.LoadFriendPhoto (mediaId, uiTexture);
		}
	}

	/// <summary>
	/// A friend counts as present if either the client id or the token matches.
	/// </summary>
	public bool IsFriendExists (UserFriend _friend) {
		foreach (UserFriend item in friends) {
			if (item.clientId == _friend.clientId || item.token == _friend.token) {
				return true;
			}
		}
		return false;
	}

	public bool IsFriendExists (string _code) {
		foreach (UserFriend item in friends) {
			if (item.token == _code) {
				return true;
			}
		}
		return false;
	}
	
	public bool IsFriendExists (long _friendId) {
		foreach (UserFriend item in friends) {
			if (item.clientId == _friendId) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Needs at least one friend, and Custom.IsPassTime returning true for last_friend_invite
	/// against inviteFriendTime.
	/// </summary>
	public bool CanInviteFriends () {
		return (friends != null && friends.Count > 0) && Custom.IsPassTime (profile.last_friend_invite, inviteFriendTime);
	}

	/// <summary>
	/// Unknown ids do nothing. The friend is removed and saved locally before the server call, so
	/// the local list changes even if the server request fails.
	/// </summary>
	public void DeleteFriend (long friendId) {
		
		if (!IsFriendExists (friendId)) {
			return;
		}
		UserFriend friend = GetFriendInfo (friendId);
		
		friends.Remove (friend);
		SaveLocalFriends ();
		
		StartCoroutine (DeleteFriendFromServer (friendId));
	}

	/// <summary>
	/// Lookups by client id or by token; each returns the first match or null.
	/// </summary>
	public UserFriend GetFriendInfo (long _friend_id) {
		foreach (UserFriend item in friends) {
			if (item.clientId == _friend_id) {
				return item;
			}
		}
		return null;
	}

	public UserFriend GetFriendInfo (string _friendCode) {
		foreach (UserFriend item in friends) {
			if (item.token == _friendCode) {
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// The trimmed code must be non-empty, at least 5 characters long and not the token of a
	/// current friend; each failure shows an error and returns. Otherwise AddFriendServer runs,
	/// with its enumerator kept in addFriendCoroutine.
	/// </summary>
	public void AddFriend (string friendCode) {
		friendCode = friendCode.Trim ();
		if (string.IsNullOrEmpty (friendCode)) {
			if (TopMsgUI.Instance != null) {
				TopMsgUI.Instance.Message (TopMsgType.Error, "error_title", "invalid_user_code_msg");
			}
			return;
		}
		if (friendCode.Length < 5) {
			if (TopMsgUI.Instance != null) {
				TopMsgUI.Instance.Message (TopMsgType.Error, "error_title", "invalid_user_code_msg");
			}
			return;
		}
		if (IsFriendExists (friendCode)) {
			if (TopMsgUI.Instance != null) {
				TopMsgUI.Instance.Message (TopMsgType.Error, "error_title", "friend_already_exists_msg", GetFriendInfo (friendCode).displayName);
			}
			return;
		}
		addFriendCoroutine = AddFriendServer (friendCode);
		StartCoroutine (addFriendCoroutine);
	}

	/// <summary>
	/// Runs after the local removal, and only a log line records success.
	/// </summary>
	IEnumerator DeleteFriendFromServer (long friendId) {
		
		ServerForm form = new ServerForm ();
		form.AddField ("client_id", clientId);
		form.AddField ("friend_id", friendId);
		form.AddField ("v", appVersion);
		form.AddField ("bundle", bundle);
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("data", form.GetForm ());
		wwwForm.AddField ("token", form.GetToken (serverSignature));
		UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Post ("https://driveline-api.example/Friend/delete_friend.php", wwwForm);
		yield return request.Send ();
		if (CheckWWError (request, Custom.DebugType.DeleteFriend, true, true)) {
			StopCoroutine (DeleteFriendFromServer (friendId));
			yield break;
		}
		Custom.DebugLog ("ARKADAS SiLiNDi", Custom.DebugType.DeleteFriend);
	}

	/// <summary>
	/// Shows the overlay, waits 0.6 seconds, posts the code and hides the overlay. The returned
	/// friend is checked again against both client id and token, because a code that matched no
	/// token can still name a friend already listed by id. Only a new friend is added and saved.
	/// </summary>
	IEnumerator AddFriendServer (string friendCode) {
		
		Custom.DebugLog ("AddFriendServer (" + friendCode + ") CAGIRILDI", Custom.DebugType.AddFriend);
		
		if (!IsServerLoggedIn ()) {
			Custom.DebugLog ("GiRiS YAPILMAMIS", Custom.DebugType.AddFriend);
			StopCoroutine (addFriendCoroutine);
			yield break;
		}

		if (Delegates.OnSomethingLoading != null) {
			Delegates.OnSomethingLoading (true, "connecting_to_server", string.Empty, 0.9f, false, 5f);
		}
		yield return Yielders.Get (0.6f);


		ServerForm form = new ServerForm ();
		form.AddField ("client_id", profile.client_id);
		form.AddField ("friend_id", friendCode);
		form.AddField ("v", appVersion);
		form.AddField ("bundle", bundle);
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("data", form.GetForm ());
		wwwForm.AddField ("token", form.GetToken (serverSignature));
		UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Post ("https://driveline-api.example/Friend/add_friend.php", wwwForm);
		yield return request.Send ();

		if (Delegates.OnSomethingLoading != null) {
			Delegates.OnSomethingLoading (false, string.Empty, string.Empty, 1f, true, 5f);
		}

		if (CheckWWError (request, Custom.DebugType.AddFriend, true, true)) {
			StopCoroutine (addFriendCoroutine);
			yield break;
		}
		ServerResponse serverResponse = GetServerResponseObj (request.downloadHandler.text);
		if (serverResponse == null) {
			Custom.DebugLog ("SUNUCUDAN CEVAP GELMEDi", Custom.DebugType.AddFriend);
			StopCoroutine (addFriendCoroutine);
			yield break;
		}
		Dictionary <string, object> response = serverResponse.data;
		if (!CheckServerHandshake (ref serverResponse, Custom.DebugType.AddFriend)) {
			loginInProgress = false;
			StopCoroutine (addFriendCoroutine);
			yield break;
		}
		UserFriend serverFriend = new UserFriend ();
		object server_friend = null;
		if (response.TryGetValue ("friend", out server_friend)) {
			serverFriend = Json.decodeObject<UserFriend> (server_friend);
		}
		if (serverFriend == null) {
			Custom.DebugLog ("ARKADAS BILGISI GELMEDi", Custom.DebugType.AddFriend);
			StopCoroutine (addFriendCoroutine);
			yield break;
		}
		
		Custom.DebugLog ("SUNUCUDAN DONEN ARKADAS: ", Custom.DebugType.AddFriend);
		Utils.logObject (serverFriend);
		
		if (IsFriendExists (serverFriend)) {
			Custom.DebugLog ("SUNUCUDAN DONEN ARKADAS ZATEN EKLi: ", Custom.DebugType.AddFriend);
			if (TopMsgUI.Instance != null) {
				TopMsgUI.Instance.Message (TopMsgType.Error, "error_title", "friend_already_exists_msg", serverFriend.displayName);
			}
			
			StopCoroutine (addFriendCoroutine);
			yield break;
		}

		if (TopMsgUI.Instance != null) {
			TopMsgUI.Instance.Message (TopMsgType.Info, "OKAY", "friend_added_msg", serverFriend.displayName);
		}
		friends.Add (serverFriend);
		SaveLocalFriends ();

		yield return null;
	}

	/// <summary>
	/// Starts a fresh download for the waiting challenge and returns true; returns false when none
	/// is waiting.
	/// </summary>
	public bool GetWaitingChallenge () {
		
		if (waitingDownloadChallenge != null && waitingDownloadChallenge.server_id > 0) {
			StartCoroutine (downloadChallengeCoroutine = DownloadWaitingChallenge ());
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// A challenge counts as known when its server_id and its friend's client id both match a
	/// received game or the waiting one.
	/// </summary>
	bool IsChallengedGameExists (ChallengedGame ch) {
		foreach (ChallengedGame item in challengedGames) {
			if (item.server_id == ch.server_id && item.friend.clientId == ch.friend.clientId) {
				return true;
			}
		}
		if (waitingDownloadChallenge != null) {
			if (waitingDownloadChallenge.server_id == ch.server_id && waitingDownloadChallenge.friend.clientId == ch.friend.clientId) {
				return true;
			}
		} else {
			return false;
		}
		return false;
	}
	
	/// <summary>
	/// Downloads the replay for waitingDownloadChallenge. The reply body is decoded directly as a
	/// SavedReplayObject, not as a ServerResponse. If GameManager.Instance.StartChallengedGame
	/// accepts it, the challenge joins the received list and the replay is saved under its
	/// server_id plus "_Replay". The waiting slot is cleared whenever a replay decodes, accepted or
	/// not.
	/// </summary>
	IEnumerator DownloadWaitingChallenge () {
		if (!IsServerLoggedIn ()) {
			Custom.DebugLog ("KULLANICI GiRiS YAPMAMIS", Custom.DebugType.DownloadChallenge);
			yield break;
		}
		if (Delegates.OnSomethingLoading != null) {
			Delegates.OnSomethingLoading (true, "connecting_to_server", string.Empty, 0.98f, false, 5f);
			yield return Yielders.Get (0.6f);
		}
		ServerForm form = new ServerForm ();
		form.AddField ("client_id", clientId);
		form.AddField ("challenge", waitingDownloadChallenge); // It must contains a challenger_id
		form.AddField ("bundle", bundle);
		form.AddField ("v", appVersion);
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("data", form.GetForm ());
		wwwForm.AddField ("token", form.GetToken (serverSignature));
		UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Post ("https://driveline-api.example/Challenge/download_challenges.php", wwwForm);
		yield return request.Send ();

		if (Delegates.OnSomethingLoading != null) {
			Delegates.OnSomethingLoading (false, string.Empty, string.Empty, 1f, true, 5f);
		}
		if (CheckWWError (request, Custom.DebugType.DownloadChallenge, true, true)) {
			StopCoroutine (CheckNewChallenges ());
			yield break;
		}
		string _replayData = request.downloadHandler.text;
		
		if (string.IsNullOrEmpty (_replayData)) {
			Custom.DebugLog ("REPLAY DATA BOS", Custom.DebugType.DownloadChallenge);
			yield break;
		}
		
		SavedReplayObject _repObj = Json.decode<SavedReplayObject> (_replayData);
		if (_repObj != null && waitingDownloadChallenge.server_id > 0) {
			if (GameManager.Instance.StartChallengedGame (waitingDownloadChallenge, _repObj)) {
				challengedGames.Add (waitingDownloadChallenge);
				SaveLocalReceivedChallenges ();
				ES2.Save (Json.encode (_repObj), waitingDownloadChallenge.server_id + "_Replay");
			}
			waitingDownloadChallenge = null;
			yield return null;
		}
		yield break;
	}
	
	/// <summary>
	/// Asks the server for a new challenge and for finished results, at most once per
	/// checkChallengeServerTime. The check time is stamped before the login check, so an attempt
	/// while logged out still waits out the interval. A new challenge that is not already known
	/// becomes waitingDownloadChallenge and posts a NewChallenge message whose action is
	/// GetChallenges. Each result posts a won, lost or draw message.
	/// </summary>
	IEnumerator CheckNewChallenges () {
		
		if (!Custom.IsPassTime (GetLastCheckChallengeTime (), checkChallengeServerTime)) {
			yield break;
		}
		UpdateCheckChallengeTime ();
		Custom.DebugLog ("CheckNewChallenges()", Custom.DebugType.GetChallenges);
		if (!IsServerLoggedIn ()) {
			Custom.DebugLog ("KULLANICI GIRIS YAPMAMIS", Custom.DebugType.GetChallenges);
			yield break;
		}
		if (Delegates.OnSomethingLoading != null) {
			Delegates.OnSomethingLoading (true, "connecting_to_server", string.Empty, 0.98f, false, 5f);
			yield return Yielders.Get (0.6f);
		}
		ServerForm form = new ServerForm ();
		form.AddField ("client_id", clientId);
		form.AddField ("bundle", bundle);
		form.AddField ("v", appVersion);
		
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("data", form.GetForm ());
		wwwForm.AddField ("token", form.GetToken (serverSignature));
		
		UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Post ("https://driveline-api.example/Challenge/check_new_challenges.php", wwwForm);
		yield return request.Send ();
		if (Delegates.OnSomethingLoading != null) {
			Delegates.OnSomethingLoading (false, string.Empty, string.Empty, 1f, true, 5f);
		}
		if (CheckWWError (request, Custom.DebugType.GetChallenges, true, true)) {
			StopCoroutine (CheckNewChallenges ());
			yield break;
		}
		ServerResponse serverResponse = GetServerResponseObj (request.downloadHandler.text);
		if (serverResponse == null || serverResponse.data == null || serverResponse.data.Count == 0) {
			Custom.DebugLog ("Sunucudan boS cevap geldi", Custom.DebugType.GetChallenges);
			StopCoroutine (CheckNewChallenges ());
			yield break;
		}
		
		if (!CheckServerHandshake (ref serverResponse, Custom.DebugType.GetChallenges)) {
			StopCoroutine (CheckNewChallenges ());
			yield break;
		}
		Dictionary <string, object> response = serverResponse.data;
		
		ChallengedGame serverChallengedGame = new ChallengedGame ();
		object server_challenged = null;
		Utils.logObject (response);
		if (response.TryGetValue ("new_challenge", out server_challenged)) {
			
			serverChallengedGame = Json.decodeObject<ChallengedGame> (server_challenged);
			
			if (serverChallengedGame != null && serverChallengedGame.server_id > 0) {
				
				// A known challenge ends the coroutine here, so any challenge_results in the same
				// reply are not read.
				if (IsChallengedGameExists (serverChallengedGame)) {
					Custom.DebugLog ("Received challenge zaten var", Custom.DebugType.GetChallenges);
					yield break;
				}
				// Only one challenge waits at a time; a later one replaces it.
				waitingDownloadChallenge = new ChallengedGame (serverChallengedGame);
				
				Dictionary<string, string[]> msgParams = new Dictionary<string, string[]> ();
				msgParams.Add ("new_challenge_msg", new string[]{ serverChallengedGame.friend.displayName });
				
				
				GameManager.Instance.AddMsg (MsgType.NewChallenge, "new_challenge_title", msgParams, MsgAction.GetChallenges);
			}
		} else {
			Custom.DebugLog ("New challenges Cozulemedi", Custom.DebugType.GetChallenges);
		}

		object server_results = null;
		List<ChallengeResult> serverChallengeResults = new List<ChallengeResult> ();
		if (response.TryGetValue ("challenge_results", out server_results)) {
			Utils.logObject (server_results);
			serverChallengeResults = Json.decodeObject<List<ChallengeResult>> (server_results);
			
			// Texts are chosen by isDraw first, and otherwise by isWinner for this player's client
			// id.
			foreach (ChallengeResult item in serverChallengeResults) {
				var isWinner = item.isWinner (clientId);
				var isDraw = item.isDraw ();
				string resultMsg = string.Empty;
				string resultTitle = string.Empty;
				if (isDraw) {
					resultTitle = "challenge_draw_title";
					resultMsg = "challenge_draw_result_msg";
				} else {
					resultTitle = isWinner ? "challenge_won_result_title" : "challenge_lost_result_title";
					resultMsg = isWinner ? "challenge_won_result_msg" : "challenge_lost_result_msg";
				}

				Dictionary<string, string[]> msgParams = new Dictionary<string, string[]> ();
				msgParams.Add (resultMsg, new string[]{ "[b]" + item.challenged_name + "[/b]" });

				// A challenged score of 0 shows the "left game" text instead of a time; 0 is also
				// what GetLocalChallengeResults writes for a received game that was never
				// finished.
				string opponentScore = item.challenged_score == 0 ? Custom.GetLocalizeStr ("challenge_result_opponent_left_game", string.Empty) : Custom.Time2String (item.challenged_score);

				string[] resultParams = new string[] {
						item.track_name,
						item.challenger_vehicle,
						item.challenger_vehicle_level.ToString (),
						item.challenged_vehicle,
						item.challenged_vehicle_level.ToString (),
						Custom.Time2String (item.challenger_score),
						opponentScore
					};
				msgParams.Add ("challenge_result_details", resultParams);

				GameManager.Instance.AddMsg (MsgType.ChallengeResult, resultTitle, msgParams, MsgAction.None);
			}



		}

		yield return null;
	}

	/// <summary>
	/// Removes a received game by reference, along with its result if any, and saves both lists; a
	/// game not in the list does nothing.
	/// </summary>
	public void DeleteChallengedGame (ChallengedGame _challengedGame) {
		if (challengedGames.Contains (_challengedGame)) {
			challengedGames.Remove (_challengedGame);
			ChallengeResult result = FindChallengeResult (_challengedGame.server_id);
			if (result != null) {
				challengeResults.Remove (result);
			}
			SaveLocalChallengeResults ();
			SaveLocalReceivedChallenges ();
		}
	}

	/// <summary>
	/// Removes a sent challenge and its stored replay, then saves the map; an unknown id does
	/// nothing.
	/// </summary>
	public void DeleteChallengerGame (string challengerGameId) {
		if (challengerGames.ContainsKey (challengerGameId)) {
			challengerGames.Remove (challengerGameId);
			if (ES2.Exists (challengerGameId + "_Replay")) {
				ES2.Delete (challengerGameId + "_Replay");
			}
			SaveLocalChallenges ();
		}
	}
	
	/// <summary>
	/// Ignored before server login, or for a null result or a server_id of 0; otherwise the result
	/// is posted in the background.
	/// </summary>
	public void SendChallengedGameResult (ChallengeResult _result) {
		
		if (!IsServerLoggedIn ()) {
			Custom.DebugLog ("KULLANICI GiRiS YAPMAMIS", Custom.DebugType.SendCallengedResult);
			return;
		}
		
		if (_result == null || _result.server_id == 0) {
			return;
		}
		
		StartCoroutine (SendChallengedResult (_result));
	}
	
	/// <summary>
	/// Once the request passes CheckWWError, the matching stored result and the passed object are
	/// marked sent and saved before the reply is read, so GetLocalChallengeResults will not send it
	/// again.
	/// </summary>
	public IEnumerator SendChallengedResult (ChallengeResult m_challengeResult) {
		ServerForm form = new ServerForm ();
		form.AddField ("client_id", clientId);
		form.AddField ("challenge_result", m_challengeResult);
		form.AddField ("v", appVersion);
		form.AddField ("bundle", bundle);
		
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("data", form.GetForm ());
		wwwForm.AddField ("token", form.GetToken (serverSignature));
		UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Post ("https://driveline-api.example/Challenge/challenged_game_result.php", wwwForm);
		yield return request.Send ();
		if (CheckWWError (request, Custom.DebugType.SendCallengedResult, true, true)) {
			StopCoroutine (SendChallengedResult (m_challengeResult));
			yield break;
		}
		ChallengeResult cr = FindChallengeResult (m_challengeResult.server_id);
		cr.sent = true;
		m_challengeResult.sent = true;
		SaveLocalChallengeResults ();
		ServerResponse serverResponse = GetServerResponseObj (request.downloadHandler.text);
		if (serverResponse == null || serverResponse.data == null || serverResponse.data.Count == 0) {
			Custom.DebugLog ("Sunucudan bos cevap geldi", Custom.DebugType.SendCallengedResult);
			yield break;
		}
		
		if (!CheckServerHandshake (ref serverResponse, Custom.DebugType.SendCallengedResult)) {
			loginInProgress = false;
			yield break;
		}
		Custom.DebugLog ("KADEDiLDi", Custom.DebugType.SendCallengedResult);
		yield return null;
	}

	/// <summary>
	/// Removes one occurrence of this player's own id and shows an error if nobody is left.
	/// Otherwise it posts the challenge, the recipients and the replay, and confirms on success.
	/// </summary>
	public IEnumerator SendChallengerResult (List<long> challengedIds) {
		if (!IsServerLoggedIn ()) {
			Custom.DebugLog ("KULLANICI GiRiS YAPMAMIS", Custom.DebugType.DoChallenge);
			yield break;
		}
		if (Delegates.OnSomethingLoading != null) {
			Delegates.OnSomethingLoading (true, "connecting_to_server", string.Empty, 0.98f, false, 5f);
			yield return Yielders.Get (0.6f);
		}
		if (challengedIds.Contains (clientId)) {
			challengedIds.Remove (clientId);
		}
		if (challengedIds.Count == 0) {
			if (Delegates.OnSomethingLoading != null) {
				Delegates.OnSomethingLoading (false, string.Empty, string.Empty, 1f, true, 5f);
			}
			if (TopMsgUI.Instance != null) {
				TopMsgUI.Instance.Message (TopMsgType.Error, "select_challenged_friends_title", "select_challenged_friends_msg");
			} 
			yield break;
		}

		ServerForm form = new ServerForm ();
		form.AddField ("challenger_id", clientId);
		form.AddField ("challenger_game", currentChallengerGame);
		form.AddField ("challenged_ids", challengedIds);
		form.AddField ("replay_data", currentReplayData.toSavedReplayObject ());
		form.AddField ("bundle", bundle);
		
		WWWForm wwwForm = new WWWForm ();
		wwwForm.AddField ("data", form.GetForm ());
		wwwForm.AddField ("token", form.GetToken (serverSignature));
		UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequest.Post ("https://driveline-api.example/Challenge/challenger_game_result.php", wwwForm);
		yield return request.Send ();

		if (Delegates.OnSomethingLoading != null) {
			Delegates.OnSomethingLoading (false, string.Empty, string.Empty, 1f, true, 5f);
		}
		if (CheckWWError (request, Custom.DebugType.DoChallenge, true, true)) {
			yield break;
		}
		Debug.Log (request.downloadHandler.text);
		Custom.DebugLog ("CHALLENGE BASARIYLA KAYDEDiLDi, DATA UPLOAD EDiLDi", Custom.DebugType.DoChallenge);
		if (TopMsgUI.Instance != null) {
			TopMsgUI.Instance.Message (TopMsgType.Info, "challenge_sent_title", "challenge_sent_msg");
		}
	}



	/// <summary>
	/// Keeps one message per MsgType: if one of that type exists, the new one is dropped rather
	/// than merged or replaced. A new message is stamped with the current time and saved in sorted
	/// order.
	/// </summary>
	public void AddMsg (MsgType _type, string _title, Dictionary<string, string[]> _msg, MsgAction _action) {
		if (!messages.ContainsKey (_type)) {
			messages.Add (_type, new Message (_title, _msg, (int)_action, Custom.UtcTimestampNow ()));
			SaveLocalMessages ();
		}
	}

	/// <summary>
	/// Removing a type that is not present is harmless; the list is saved either way.
	/// </summary>
	public void DeleteMsg (MsgType _type) {
		messages.Remove (_type);
		SaveLocalMessages ();
	}

	/// <summary>
	/// Clears isNew on an existing message; the list is saved whether or not the type exists.
	/// </summary>
	public void SetMsgRead (MsgType _type) {
		if (messages.ContainsKey (_type)) {
			messages [_type].isNew = false;
			SaveLocalMessages ();
		}
		SaveLocalMessages ();
	}

	/// <summary>
	/// Counts messages whose isNew is still true.
	/// </summary>
	public int GetNewMsgCount () {
		int count = 0;
		foreach (KeyValuePair<MsgType, Message> item in messages) {
			if (item.Value.isNew) {
				count++;
			}
		}
		return count;
	}
}
