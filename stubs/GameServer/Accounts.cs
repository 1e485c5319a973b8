// Stand-in for the game's web API, Profile/ and Friend/ scripts: the players (found by their game services id, or
// by device without one), the progress each one saved, and the friendships made with friend codes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	sealed class Player
	{
		public long id;
		/// <summary>
		/// The friend code, sent as the profile's token.
		/// </summary>
		public string code;
		/// <summary>
		/// What the game's UserProfile holds.
		/// </summary>
		public JObject profile;
		/// <summary>
		/// The SocialMediaName the player logged in with.
		/// </summary>
		public string source;
		/// <summary>
		/// The saved sections by reply key: finance, vehicles, tracks, hiscores, statics, events.
		/// </summary>
		public readonly Dictionary<string, JToken> progress = new Dictionary<string, JToken>();
	}

	/// <summary>
	/// Both players see each other until one deletes the other; the other one then sees the friend as deleted.
	/// </summary>
	sealed class Friendship
	{
		public long a;
		public long b;
		public long deletedBy;
	}

	sealed class Accounts
	{
		// The sync form's key of each section and the key it is kept and answered under.
		static readonly (string sent, string kept)[] Sections =
		{
			("finance", "finance"), ("vehicle_inventory", "vehicles"), ("tracks", "tracks"), ("hiscores", "hiscores"), ("statics", "statics"),
			("events", "events")
		};
		// The fields of the sync form's profile that the player edits in the game.
		static readonly string[] EditedProfile = { "display_name", "age", "country", "gender" };
		const string CodeChars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

		readonly List<Player> players = new List<Player>();
		readonly List<Friendship> friendships = new List<Friendship>();

		/// <summary>
		/// Profile/user_login.php: finds the player by game services id (by device when there is none) or makes
		/// a new one with a client id and a friend code. Answers profile and friends.
		/// </summary>
		public JObject Login(JObject request)
		{
			JObject service = request["service_profile"] as JObject ?? new JObject();
			string gsId = Text(service, "playerId");
			if (gsId.Length == 0)
				gsId = Text(request, "gs_id");
			string device = Text(request, "device_id");
			if (gsId.Length == 0 && device.Length == 0)
				throw new ApiError("KAYNAK_TANIMLANAMADI");
			Player player = gsId.Length > 0
				? players.Find(p => Text(p.profile, "gs_id") == gsId)
				: players.Find(p => Text(p.profile, "gs_id").Length == 0 && Text(p.profile, "device_id") == device);
			if (player == null)
			{
				player = new Player { id = players.Count + 1, code = NewCode() };
				string name = Text(service, "displayName");
				player.profile = new JObject
				{
					{ "client_id", player.id }, { "token", player.code }, { "device_id", device },
					{ "display_name", name.Length > 0 ? name : "Player " + player.id }, { "gs_id", gsId },
					{ "gs_name", name }, { "gs_username", Text(service, "username") }, { "fb_id", Text(request, "fb_id") },
					{ "country", string.Empty }, { "gender", string.Empty }, { "age", 0 }, { "last_sync", 0L }, { "last_friend_invite", 0L }
				};
				players.Add(player);
			}
			player.profile["device_id"] = device;
			string source = Text(request, "source");
			player.source = source.Length > 0 ? source : "GameServices";
			return new JObject { { "profile", player.profile.DeepClone() }, { "friends", FriendsOf(player) } };
		}

		/// <summary>
		/// Profile/user_sync.php: a write keeps the profile's edited fields and every section sent; a read keeps
		/// only the sections not saved yet and tells whether the others differ from the saved ones (diff_state).
		/// Answers friends and what is saved.
		/// </summary>
		public JObject Sync(JObject request)
		{
			JObject profile = request["profile"] as JObject;
			Player player = Find(profile == null ? 0 : Id(profile["client_id"]));
			bool write = Text(request, "s") == "Write";
			bool differ = false;
			foreach (string field in EditedProfile)
			{
				if (write && profile[field] != null)
					player.profile[field] = profile[field].DeepClone();
			}
			foreach ((string sent, string kept) in Sections)
			{
				JToken value = request[sent];
				JToken saved;
				if (value == null)
					continue;
				if (write || !player.progress.TryGetValue(kept, out saved))
					player.progress[kept] = value.DeepClone();
				else if (!JToken.DeepEquals(saved, value))
					differ = true;
			}
			player.profile["last_sync"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			JObject reply = new JObject { { "friends", FriendsOf(player) }, { "diff_state", differ } };
			foreach ((string sent, string kept) in Sections)
			{
				if (player.progress.ContainsKey(kept))
					reply[kept] = player.progress[kept].DeepClone();
			}
			return reply;
		}

		/// <summary>
		/// Friend/add_friend.php: friend_id is the friend's code. Answers the new friend.
		/// </summary>
		public JObject AddFriend(JObject request)
		{
			Player player = Find(Id(request["client_id"]));
			string code = Text(request, "friend_id").Trim().ToUpperInvariant();
			if (code.Length < 5)
				throw new ApiError("ARKADAS_KODU_HATALI");
			Player friend = players.Find(p => p.code == code);
			if (friend == null)
				throw new ApiError("ARKADAS_BULUNAMADI");
			if (friend == player)
				throw new ApiError("KENDINI_EKLEYEMEZSIN");
			Friendship friendship = FriendshipOf(player.id, friend.id);
			if (friendship != null && friendship.deletedBy == 0)
				throw new ApiError("ARKADAS_ZATEN_EKLI");
			if (friendship == null)
				friendships.Add(new Friendship { a = player.id, b = friend.id });
			else
				friendship.deletedBy = 0;
			return new JObject { { "friend", FriendOf(player, friend) } };
		}

		/// <summary>
		/// Friend/delete_friend.php: friend_id is the friend's client id. The friend keeps the player as deleted;
		/// once both deleted each other the friendship is gone.
		/// </summary>
		public JObject DeleteFriend(JObject request)
		{
			Player player = Find(Id(request["client_id"]));
			long friendId = Id(request["friend_id"]);
			Friendship friendship = FriendshipOf(player.id, friendId);
			if (friendship == null || friendship.deletedBy == player.id)
				throw new ApiError("ARKADAS_BULUNAMADI");
			if (friendship.deletedBy == 0)
				friendship.deletedBy = player.id;
			else
				friendships.Remove(friendship);
			return new JObject { { "friend_id", friendId } };
		}

		/// <summary>
		/// The player of this client id; refused as unknown otherwise.
		/// </summary>
		public Player Find(long clientId)
		{
			return Get(clientId) ?? throw new ApiError("KULLANICI_BULUNAMADI");
		}

		/// <summary>
		/// The player of this client id, or null.
		/// </summary>
		public Player Get(long clientId)
		{
			return players.Find(p => p.id == clientId);
		}

		public bool AreFriends(Player one, Player other)
		{
			Friendship friendship = FriendshipOf(one.id, other.id);
			return friendship != null && friendship.deletedBy == 0;
		}

		/// <summary>
		/// The friend as the game's UserFriend, seen by the player: code, game services id, current car, record
		/// and hi-scores from the friend's saved progress.
		/// </summary>
		public JObject FriendOf(Player player, Player friend)
		{
			Friendship friendship = FriendshipOf(player.id, friend.id);
			JToken vehicles = Saved(friend, "vehicles");
			JToken statics = Saved(friend, "statics");
			return new JObject
			{
				{ "clientId", friend.id }, { "displayName", friend.profile["display_name"] }, { "token", friend.code },
				{ "mediaId", friend.profile["gs_id"] }, { "source", friend.source },
				{ "currentVehicleId", vehicles is JObject ? vehicles["currentVehicleId"] : string.Empty },
				{ "deleted", friendship != null && friendship.deletedBy != 0 ? 1 : 0 },
				{ "won", statics is JObject && statics["won"] != null ? statics["won"] : 0 },
				{ "lose", statics is JObject && statics["lose"] != null ? statics["lose"] : 0 },
				{ "hiscores", Saved(friend, "hiscores") ?? new JArray() }
			};
		}

		JArray FriendsOf(Player player)
		{
			JArray list = new JArray();
			foreach (Friendship friendship in friendships)
			{
				long other = friendship.a == player.id ? friendship.b : friendship.b == player.id ? friendship.a : 0;
				if (other != 0 && friendship.deletedBy != player.id)
					list.Add(FriendOf(player, Find(other)));
			}
			return list;
		}

		Friendship FriendshipOf(long one, long other)
		{
			return friendships.Find(f => (f.a == one && f.b == other) || (f.a == other && f.b == one));
		}

		static JToken Saved(Player player, string section)
		{
			JToken value;
			return player.progress.TryGetValue(section, out value) ? value.DeepClone() : null;
		}

		string NewCode()
		{
			string code;
			do
			{
				code = new string(Enumerable.Range(0, 6).Select(i => CodeChars[RandomNumberGenerator.GetInt32(CodeChars.Length)]).ToArray());
			}
			while (players.Exists(p => p.code == code));
			return code;
		}

		internal static string Text(JObject json, string name)
		{
			JToken value = json[name];
			return value == null || value.Type == JTokenType.Null ? string.Empty : value.ToString();
		}

		internal static long Id(JToken value)
		{
			long id;
			return value != null && long.TryParse(value.ToString(), out id) ? id : 0;
		}
	}
}
