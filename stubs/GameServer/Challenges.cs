// Stand-in for the game's web API, Challenge/ scripts: a challenge raced by one player and sent to friends, with
// its recording, waits for each friend; the friend downloads the recording, races it and sends the result, which
// waits for the challenger.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	sealed class Challenge
	{
		public int id;
		public long challenger;
		public long challenged;
		/// <summary>
		/// The game's ChallengerGame: track, mission with the challenger's score, car.
		/// </summary>
		public JToken game;
		/// <summary>
		/// The game's SavedReplayObject of the challenger's run.
		/// </summary>
		public JToken replay;
		public bool downloaded;
		/// <summary>
		/// The game's ChallengeResult sent by the challenged player; null until then.
		/// </summary>
		public JObject result;
		public bool resultDelivered;
	}

	sealed class Challenges
	{
		readonly Accounts accounts;
		readonly List<Challenge> challenges = new List<Challenge>();

		public Challenges(Accounts accounts)
		{
			this.accounts = accounts;
		}

		/// <summary>
		/// Challenge/challenger_game_result.php: one challenge for each of the challenger's friends among
		/// challenged_ids. Answers their server ids.
		/// </summary>
		public JObject Create(JObject request)
		{
			Player challenger = accounts.Get(Accounts.Id(request["challenger_id"])) ?? throw new ApiError("MEYDAN_OKUYAN_BULUNAMADI");
			JObject game = request["challenger_game"] as JObject;
			if (game == null)
				throw new ApiError("MEYDAN_OKUMA_DATA_BULUNAMADI");
			if (!(request["replay_data"] is JObject))
				throw new ApiError("REPLAY_DATA_YOK");
			JArray ids = request["challenged_ids"] as JArray;
			if (ids == null || ids.Count == 0)
				throw new ApiError("MEYDAN_OKUNACAK_KIMSE_YOK");
			JArray made = new JArray();
			foreach (JToken id in ids)
			{
				Player friend = accounts.Get(Accounts.Id(id));
				if (friend == null || friend == challenger || !accounts.AreFriends(challenger, friend))
					continue;
				Challenge challenge = new Challenge
				{
					id = challenges.Count + 1, challenger = challenger.id, challenged = friend.id,
					game = game.DeepClone(), replay = request["replay_data"].DeepClone()
				};
				challenges.Add(challenge);
				made.Add(challenge.id);
			}
			if (made.Count == 0)
				throw new ApiError("MEYDAN_OKUNAN_BULUNAMADI");
			return new JObject { { "server_ids", made } };
		}

		/// <summary>
		/// Challenge/check_new_challenges.php: the oldest challenge the player has not downloaded yet
		/// (new_challenge, a ChallengedGame) and the results of the player's challenges not given yet
		/// (challenge_results). Refused when there is neither.
		/// </summary>
		public JObject CheckNew(JObject request)
		{
			Player player = accounts.Find(Accounts.Id(request["client_id"]));
			JObject reply = new JObject();
			Challenge waiting = challenges.Find(c => c.challenged == player.id && !c.downloaded);
			if (waiting != null)
			{
				reply["new_challenge"] = new JObject
				{
					{ "server_id", waiting.id }, { "friend", accounts.FriendOf(player, accounts.Find(waiting.challenger)) },
					{ "challenger_result", waiting.game.DeepClone() }, { "challenged_score", 0 }
				};
			}
			JArray results = new JArray();
			foreach (Challenge challenge in challenges)
			{
				if (challenge.challenger == player.id && challenge.result != null && !challenge.resultDelivered)
				{
					results.Add(challenge.result.DeepClone());
					challenge.resultDelivered = true;
				}
			}
			if (results.Count > 0)
				reply["challenge_results"] = results;
			if (reply.Count == 0)
				throw new ApiError("YENI_MEYDAN_OKUMA_YOK");
			return reply;
		}

		/// <summary>
		/// Challenge/download_challenges.php: the challenger's recording of the player's challenge (the bare
		/// SavedReplayObject, no envelope).
		/// </summary>
		public JToken Download(JObject request)
		{
			JObject game = request["challenge"] as JObject;
			Challenge challenge = Received(Accounts.Id(request["client_id"]), game == null ? 0 : Accounts.Id(game["server_id"]));
			challenge.downloaded = true;
			return challenge.replay.DeepClone();
		}

		/// <summary>
		/// Challenge/challenged_game_result.php: the player's result of a received challenge, kept for the
		/// challenger. Only one result a challenge.
		/// </summary>
		public JObject Result(JObject request)
		{
			JObject result = request["challenge_result"] as JObject;
			if (result == null)
				throw new ApiError("MEYDAN_OKUMA_DATA_BULUNAMADI");
			Challenge challenge = Received(Accounts.Id(request["client_id"]), Accounts.Id(result["server_id"]));
			if (challenge.result != null)
				throw new ApiError("MEYDAN_OKUMA_SONUCU_ZATEN_VAR");
			challenge.result = (JObject)result.DeepClone();
			return new JObject { { "server_id", challenge.id } };
		}

		Challenge Received(long clientId, long serverId)
		{
			Player player = accounts.Find(clientId);
			Challenge challenge = challenges.Find(c => c.id == serverId && c.challenged == player.id);
			if (challenge == null)
				throw new ApiError("MEYDAN_OKUMA_BULUNAMADI");
			return challenge;
		}
	}
}
