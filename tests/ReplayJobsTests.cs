// Replays and challenges: a recorded run through JSON and back, its playback in the replay scene, the
// game-over replay button, a challenger run saved with its replay, and a challenged race against the ghost.
// For other test files, the challenged-race helper (internal static class ChallengeRace): TimeTrial(waitFrames) races
// a built challenge scene's one lap (Lap) to the game over (EndGame); StoreReceivedChallenge(gm, serverId, friend,
// challenge, replay) keeps a received challenge the way UserBase stores a downloaded one ("GelenMeydanOkumalar" and
// "<server_id>_Replay"); Accept(game) clicks its accept button in the received challenges' row; GhostPrefab(gm,
// vehicleId) gives the car asset its ghost prefab.
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

internal static class ChallengeRace
{
	/// <summary>
	/// The round of a built race scene, from its start to the game over: waitFrames frames after the start, the
	/// car crosses the line and drives one lap; the results' next-round button ends a game that has no countdown.
	/// </summary>
	public static void TimeTrial(int waitFrames)
	{
		Lap(waitFrames);
		EndGame();
	}

	public static void Lap(int waitFrames)
	{
		RaceScene.StartRound();
		Engine.Frames(waitFrames);
		RaceScene.Enter(RaceScene.Obj("StartLine"));
		RaceScene.DriveLap();
		Assert.Equal(LevelState.RoundFinished, RaceScene.Level.levelState);
	}

	public static void EndGame()
	{
		Assert.True(Engine.RunUntil(() => RaceScene.Obj("roundResultsPanel").activeSelf, 600));
		RaceScene.Click("NextRound");
		Assert.Equal(LevelState.GameOver, RaceScene.Level.levelState);
	}

	/// <summary>
	/// As DownloadWaitingChallenge keeps a challenge it took: in the received list, and its replay under
	/// "<server_id>_Replay".
	/// </summary>
	public static ChallengedGame StoreReceivedChallenge(GameManager gm, int serverId, UserFriend friend, ChallengerGame challenge, SavedReplayObject replay)
	{
		ChallengedGame game = new ChallengedGame();
		game.server_id = serverId;
		game.friend = friend;
		game.challenger_result = challenge;
		gm.challengedGames.Add(game);
		gm.SaveLocalReceivedChallenges();
		ES2.Save(Json.encode(replay), serverId + "_Replay");
		return game;
	}

	/// <summary>
	/// The row of the received challenges' list (CreateNodeList's node with its ReceivedChallengeNode) and a click
	/// on its accept button.
	/// </summary>
	public static void Accept(ChallengedGame game)
	{
		GameObject listNode = new GameObject("ReceivedListNode");
		listNode.SetActive(false);
		GameObject row = RaceScene.Node("ReceivedRow", listNode.transform, false);
		ReceivedChallengeNode node = row.AddComponent<ReceivedChallengeNode>();
		foreach (string name in new[] { "challengerName", "track", "scoreLabel" })
			RaceScene.Set(node, name, RaceScene.Node(name, row.transform).AddComponent<UILabel>());
		foreach (string name in new[] { "vehicleSprite", "missionTypeSprite" })
			RaceScene.Set(node, name, RaceScene.Node(name, row.transform).AddComponent<UISprite>());
		foreach (string name in new[] { "won", "lose", "draw", "apply" })
			RaceScene.Set(node, name, RaceScene.Node(name, row.transform, false));
		GameObject accept = RaceScene.Node("Accept", row.transform);
		accept.AddComponent<AcceptChallengeButton>();
		listNode.AddComponent<CreatedListNode>().SetObject(0, game, null, null);
		listNode.SetActive(true);
		UICamera.Notify(accept, "OnClick", null);
	}

	/// <summary>
	/// The ghost car of the vehicle's asset: its replayer, its style and a painted body.
	/// </summary>
	public static GameObject GhostPrefab(GameManager gm, string vehicleId)
	{
		GameObject holder = new GameObject("GhostPrefabs");
		holder.SetActive(false);
		Object.DontDestroyOnLoad(holder);
		GameObject ghost = new GameObject("Ghost");
		ghost.transform.SetParent(holder.transform, false);
		ghost.AddComponent<ObjectReplayer>();
		ghost.AddComponent<SetVehicleStyle>();
		GameObject body = new GameObject("Body");
		body.transform.SetParent(ghost.transform, false);
		body.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		gm.GetVehicleById(vehicleId).ghostPrefab = ghost;
		return ghost;
	}
}

public class ReplayJobsTests
{
	static readonly Vector3 SpawnPoint = new Vector3(0, 0, -10);

	// A challenge as the menus start one: the challenge mode, then the track; the race scene is built once loaded.
	static GameManager StartChallenger(string save)
	{
		GameManager gm = RaceScene.Boot(save);
		gm.CreateMode(gm.modes.First(m => m.modeType.Type == typeof(ChallengerMode)));
		gm.StartGame(gm.FindTrackByName("Coast"));
		RaceScene.WaitAndBuild("Coast");
		return gm;
	}

	// The track scene in Replay mode: the race's objects, which ModeSelector leaves off, and the replay node with
	// its level manager and panels. The replayed car's asset has its body material, its prefab a style and a
	// replayer.
	static ReplayModeNode BuildReplayScene(GameManager gm)
	{
		RaceScene.Build();
		RaceScene.Obj("CarPrefab").AddComponent<SetVehicleStyle>();
		RaceScene.Obj("CarPrefab").AddComponent<ObjectReplayer>();
		gm.GetVehicleById(gm.currentReplayData.player.vehicleId).defaultMaterial = new Material();
		GameObject root = RaceScene.Node("ReplayMode", null, false);
		ReplayModeNode node = root.AddComponent<ReplayModeNode>();
		RaceScene.Node("ReplayLevelManager", root.transform).AddComponent<ReplayLevelManager>();
		RaceScene.Set(node, "gameOverUI", RaceScene.Node("ReplayGameOver", root.transform));
		RaceScene.Set(node, "replayPanelUI", RaceScene.Node("ReplayPanel", root.transform));
		root.SetActive(true);
		return node;
	}

	// Plays the replay scene from its start: the car waits on the run's first pose until the playback starts,
	// ends on its last pose after the run's duration, and the game-over panel follows. Returns the seconds played.
	static float PlayReplay(ReplayModeNode node, ReplayObject run)
	{
		ReplayState state = ReplayState.Initialize;
		Delegates.ReplayDelegate listener = s => state = s;
		Delegates.OnReplayStateChanged += listener;
		try
		{
			Transform car = node.playerTransform;
			Assert.True(Engine.RunUntil(() => state == ReplayState.Playback, 120));
			Assert.Equal(run.snapshots[0].position, car.position);
			float start = Time.time;
			Assert.True(Engine.RunUntil(() => state == ReplayState.PlaybackFinished, 3000));
			float played = Time.time - start;
			Assert.Equal(run.snapshots.Last().position, car.position);
			Assert.Equal(run.snapshots.Last().rotation, car.rotation);
			Assert.True(Engine.RunUntil(() => RaceScene.Obj("ReplayGameOver").activeSelf, 120));
			Assert.False(RaceScene.Obj("ReplayPanel").activeSelf);
			return played;
		}
		finally
		{
			Delegates.OnReplayStateChanged -= listener;
		}
	}

	// A one-lap time trial on Coast, as StartChallengerGame makes it.
	static ChallengerGame TimeTrialChallenge(string vehicleId, long score)
	{
		Mission mission = new Mission();
		mission.missionType = MissionType.TimeTrial;
		mission.targetScore = score;
		LevelValues levelValues = new LevelValues();
		levelValues.track = "Coast";
		levelValues.laps = 1;
		return new ChallengerGame(mission, levelValues, vehicleId, 1);
	}

	static ReplayData RecordedRun(int count)
	{
		List<Snapshot> snapshots = new List<Snapshot>();
		List<float> times = new List<float>();
		for (int i = 0; i < count; i++)
		{
			snapshots.Add(new Snapshot(new Vector3(i * 1.25f, 0.5f, i * -0.3f), Quaternion.Euler(0f, i * 7.5f, 0f)));
			times.Add(i * 0.1f + 0.0166667f);
		}
		ReplayData data = new ReplayData();
		data.player = new ReplayObject(snapshots, times, "coupe", VehiclePaintStyle.Color, 1, RacerType.Player);
		return data;
	}

	[Fact]
	public void ChallengerRunAndItsReplaySurviveTheTripToJsonAndARestart()
	{
		string saveDir = TestBoot.NewSaveDir();
		GameManager gm = TestBoot.Start(saveDir);
		gm.CreateChallengerGame(TimeTrialChallenge("coupe", 0));
		ReplayData run = RecordedRun(12);
		new ChallengerMode(gm.currentChallengerGame).SetChallengerScore(41250, run);
		gm.currentReplayData = run;
		gm.SaveChallengerGame();
		string id = gm.challengerGames.Keys.Single();

		gm = TestBoot.Start(saveDir);

		Assert.Equal(41250, gm.challengerGames[id].mission.targetScore);
		Assert.Equal("Coast", gm.challengerGames[id].level_values.track);
		ReplayObject back = gm.GetChallengeReplay(id).player;
		ReplayObject sent = run.player;
		Assert.Equal(sent.times, back.times);
		Assert.Equal(sent.snapshots.Select(s => s.position), back.snapshots.Select(s => s.position));
		Assert.Equal(sent.snapshots.Select(s => s.rotation), back.snapshots.Select(s => s.rotation));
		Assert.Equal(("coupe", VehiclePaintStyle.Color, 1, RacerType.Player), (back.vehicleId, back.vehicleStyle, back.vehicleStyleInd, back.racerType));
	}

	[Fact]
	public void GameOverReplayButtonReplaysTheRaceJustFinished()
	{
		GameManager gm = StartChallenger(null);
		GameObject button = RaceScene.Node("ReplayButton", RaceScene.Obj("gameOverPanel").transform);
		button.AddComponent<GameOverReplayButton>();
		ChallengeRace.TimeTrial(120);
		ReplayObject run = gm.currentReplayData.player;
		Assert.Equal(SpawnPoint, run.snapshots[0].position);
		Assert.Equal(RaceScene.Waypoints[0].transform.position, run.snapshots.Last().position);
		Assert.Equal(gm.GetUserCurrentVehicle().vehicleId, run.vehicleId);
		float raced = run.times.Last() - run.times[0];
		Assert.InRange(raced, 2f, 2.3f);

		LevelManager race = RaceScene.Level;
		UICamera.Notify(button, "OnClick", null);
		Assert.Equal(typeof(Replay), gm.currentGameMode);
		Assert.True(Engine.RunUntil(() => race == null, 600));
		Assert.Equal("Coast", SceneManager.GetActiveScene().name);
		ReplayModeNode node = BuildReplayScene(gm);
		Assert.False(RaceScene.Obj("GameMode").activeSelf);
		Assert.False(RaceScene.Obj("WaypointCircuit").activeSelf);

		Assert.InRange(PlayReplay(node, run), raced - 0.05f, raced + 0.05f);
		RaceScene.AssertNoErrors();
	}

	// The sent challenges' list of the menu with its row prefab (the replay button on it); enabled, it makes a row
	// per challenge.
	static GameObject MyChallengesRow()
	{
		GameObject prefabs = RaceScene.Node("RowPrefabs", null, false);
		GameObject row = RaceScene.Node("MyChallengeRow", prefabs.transform);
		MyChallengeNode node = row.AddComponent<MyChallengeNode>();
		foreach (string name in new[] { "vehicleSprite", "missionTypeSprite" })
			RaceScene.Set(node, name, RaceScene.Node(name, row.transform).AddComponent<UISprite>());
		foreach (string name in new[] { "track", "scoreLabel" })
			RaceScene.Set(node, name, RaceScene.Node(name, row.transform).AddComponent<UILabel>());
		RaceScene.Node("ReplayButton", row.transform).AddComponent<ReplayChallengeButton>();
		GameObject list = RaceScene.Node("MyChallenges", null, false);
		MyChallengesList challenges = list.AddComponent<MyChallengesList>();
		RaceScene.Node("Grid", list.transform).AddComponent<UIGrid>();
		RaceScene.Set(challenges, "myChallengeNode", row);
		RaceScene.Set(challenges, "noChallengeMsg", RaceScene.Node("NoChallenge", list.transform, false));
		list.SetActive(true);
		return RaceScene.Obj("Grid").transform.GetChild(0).gameObject;
	}

	[Fact]
	public void ChallengerRunIsSavedWithItsReplayAndReplaysFromMyChallenges()
	{
		GameManager gm = StartChallenger(null);
		ChallengeRace.TimeTrial(150);
		ReplayObject run = gm.currentReplayData.player;
		float raced = run.times.Last() - run.times[0];
		KeyValuePair<string, ChallengerGame> challenge = gm.challengerGames.Single();
		Assert.InRange(challenge.Value.mission.targetScore, Custom.Time2Long(raced) - 20, Custom.Time2Long(raced) + 20);
		Assert.Equal(MissionType.TimeTrial, challenge.Value.mission.missionType);
		Assert.Equal(gm.GetUserCurrentVehicle().vehicleId, challenge.Value.vehicle_id);
		Assert.True(ES2.Exists(challenge.Key + "_Replay"));
		RaceScene.Click("BackToMenu");
		Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Menu", 600));

		GameObject row = MyChallengesRow();
		Assert.Equal(gm.GetTrackName("Coast"), row.transform.Find("track").GetComponent<UILabel>().text);
		UICamera.Notify(row.transform.Find("ReplayButton").gameObject, "OnClick", null);
		Assert.Equal(typeof(Replay), gm.currentGameMode);
		Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Coast", 600));
		ReplayModeNode node = BuildReplayScene(gm);
		Assert.InRange(PlayReplay(node, run), raced - 0.05f, raced + 0.05f);
		RaceScene.AssertNoErrors();
	}

	[Theory]
	[InlineData(90, "won")]
	[InlineData(120, "draw")]
	[InlineData(150, "lost")]
	public void ChallengedRaceAgainstTheGhostEndsInAWinADrawOrALoss(int waitFrames, string outcome)
	{
		// The friend's challenge: his run of 120 frames before the lap, saved with its replay.
		GameManager friendGm = StartChallenger(null);
		ChallengeRace.TimeTrial(120);
		KeyValuePair<string, ChallengerGame> sent = friendGm.challengerGames.Single();
		SavedReplayObject replay = friendGm.GetChallengeReplay(sent.Key).toSavedReplayObject();
		UserFriend friend = new UserFriend { clientId = 77, displayName = "Rival" };

		// A challenge comes through the server, so the player has a server account.
		GameManager gm = RaceScene.Boot();
		gm.profile.client_id = 1001;
		gm.SaveLocalProfile();
		GameObject ghostPrefab = ChallengeRace.GhostPrefab(gm, replay.vehicleId);
		ChallengedGame received = ChallengeRace.StoreReceivedChallenge(gm, 501, friend, sent.Value, replay);
		ChallengeRace.Accept(received);
		Assert.Equal(typeof(ChallengedMode), gm.currentGameMode);
		RaceScene.WaitAndBuild("Coast");
		ChallengedResult shown = RaceScene.Node("ChallengedResult", RaceScene.Obj("gameOverPanel").transform).AddComponent<ChallengedResult>();
		foreach (string marker in new[] { "won", "lost", "draw" })
			RaceScene.Set(shown, marker == "won" ? "win" : marker, RaceScene.Node(marker, shown.transform, false));
		Assert.True(RaceScene.RunUntil(LevelState.BeforeRace));
		Transform ghost = Object.FindObjectsOfType<ObjectReplayer>().Single().transform;
		Assert.NotSame(ghostPrefab.transform, ghost);
		Assert.Equal(SpawnPoint, ghost.position);

		ChallengeRace.Lap(waitFrames);
		Vector3 end = RaceScene.Waypoints[0].transform.position;
		if (outcome != "draw")
			Assert.Equal(outcome == "lost", ghost.position == end);
		ChallengeRace.EndGame();
		Assert.Equal(new[] { outcome }, new[] { "won", "lost", "draw" }.Where(m => shown.transform.Find(m).gameObject.activeSelf));
		ChallengeResult result = gm.FindChallengeResult(501);
		long expectedWinner = outcome == "won" ? gm.clientId : outcome == "lost" ? friend.clientId : -1;
		Assert.Equal(expectedWinner, result.winner_id);
		Assert.Equal(outcome == "won" ? 1 : 0, gm.statics.won);
		Assert.Equal(outcome == "lost" ? 1 : 0, gm.statics.lose);
		Assert.Equal(outcome == "lost" ? 0 : gm.currentChallengedGame.challenged_score, result.challenged_score);
		RaceScene.AssertNoErrors();

		gm = TestBoot.Start(Engine.PersistentDataPath);
		Assert.Equal(expectedWinner, gm.FindChallengeResult(501).winner_id);
	}

	// The menu's message bar.
	static void Banner()
	{
		TopMsgUI banner = RaceScene.Node("TopMsg", null).AddComponent<TopMsgUI>();
		foreach (string name in new[] { "errorObj", "infoObj", "achievementObj" })
			RaceScene.Set(banner, name, RaceScene.Node(name, banner.transform, false));
		foreach (string name in new[] { "title", "description" })
			RaceScene.Set(banner, name, RaceScene.Node(name, banner.transform).AddComponent<UILabel>());
		RaceScene.Set(banner, "topAnchor", RaceScene.Node("TopAnchor", null).transform);
	}

	[Fact]
	public void AChallengeWithoutItsReplayIsNeitherRacedNorReplayed()
	{
		GameManager gm = RaceScene.Boot();
		gm.profile.client_id = 1001;
		Banner();
		string scene = SceneManager.GetActiveScene().name;
		ChallengedGame received = ChallengeRace.StoreReceivedChallenge(gm, 502, new UserFriend { clientId = 77, displayName = "Rival" },
			TimeTrialChallenge("hatch", 5100), RecordedRun(3).toSavedReplayObject());
		ES2.Delete("502_Replay");
		ChallengeRace.Accept(received);
		Assert.Null(gm.currentGameMode);
		Assert.True(RaceScene.Obj("errorObj").activeSelf);
		Assert.Equal("unexpected_error_msg", RaceScene.Get<UILabel>("description").text);

		// A challenge whose run recorded nothing is kept without a replay.
		gm.CreateChallengerGame(TimeTrialChallenge("hatch", 5100));
		gm.SaveChallengerGame();
		UICamera.Notify(MyChallengesRow().transform.Find("ReplayButton").gameObject, "OnClick", null);
		Assert.Equal(typeof(ChallengerMode), gm.currentGameMode);
		Assert.Equal("no_replays_msg", RaceScene.Get<UILabel>("description").text);
		Engine.Frames(120);
		Assert.Equal(scene, SceneManager.GetActiveScene().name);
		RaceScene.AssertNoErrors();
	}
}
