using System.Collections.Generic;
using UnityEngine;
using Xunit;

// GameBase and the server helpers as GameManager uses them. The GameManager stays inactive, so
// its Awake (services, saves) does not run; the tests fill the data it would read.
public class GameBaseTests
{
	static GameManager NewManager()
	{
		Engine.Reset();
		GameObject go = new GameObject("GameManager");
		go.SetActive(false);
		GameManager gm = go.AddComponent<GameManager>();
		GameManager.Instance = gm;
		gm.serverSignature = "test-signature";
		return gm;
	}

	static Track AddTrack(GameManager gm, string sceneName)
	{
		Track track = new Track();
		track.sceneName = sceneName;
		gm.tracksByName[sceneName] = track;
		return track;
	}

	[Fact]
	public void CareerGameTakesMissionsLapsAndIds()
	{
		GameManager gm = NewManager();
		Track track = AddTrack(gm, "Desert");
		CareerEvent e = new CareerEvent();
		e.id = "e2";
		e.seasonId = "s1";
		e.levelValues.track = "Desert";
		e.levelValues.laps = 3;
		e.levelValues.countDownTimer = 75f;
		Mission drift = new Mission();
		drift.missionType = MissionType.Drift;
		e.missions = new Mission[] { drift };

		gm.CreateCareerGame(e);

		Assert.Equal(typeof(Career), gm.currentGameMode);
		Assert.Same(drift, gm.MainMission());
		Assert.Equal(3, gm.levelLaps);
		Assert.Equal(75f, gm.levelCountDownTimer);
		Assert.Equal("s1", gm.currentSeasonId);
		Assert.Equal("e2", gm.currentEventId);
		Assert.Equal("Desert", gm.levelTrackName);
		Assert.Same(track, gm.currentTrack);
		Assert.False(gm.HasSurvivalMission());
	}

	[Theory]
	[InlineData(1, 30f)]
	[InlineData(2, 45f)]
	[InlineData(5, 45f)]
	public void RegularGameTimerFollowsVehicleLevel(int level, float timer)
	{
		GameManager gm = NewManager();
		Track track = AddTrack(gm, "Coast");
		track.timersByVehicleLevel[1] = 30f;
		track.timersByVehicleLevel[2] = 45f;
		TrackObj trackObj = ScriptableObject.CreateInstance<TrackObj>();
		trackObj.m_track = track;
		ModeCore core = new ModeCore();
		core.modeType = typeof(Asphalt);
		core.trackInfos = new ModeTrackInfo[] { new ModeTrackInfo(trackObj, 20f, 2, 15f) };
		gm.vehicleInventory.vehicles.Add(new UserVehicle("car", -1, level, new List<int>(), new List<int> { 0 }, VehiclePaintStyle.Color, 0));
		gm.vehicleInventory.currentVehicleId = "car";

		gm.CreateMode(core);
		gm.CreateNewRegularGame(track);

		Assert.True(gm.isGameReady);
		Assert.Equal(typeof(Asphalt), gm.currentGameMode);
		Assert.Equal(timer, gm.levelCountDownTimer);
		Assert.Equal(2, gm.levelLaps);
		Assert.Equal(15f, gm.bonusStageTimer);
		Assert.True(gm.HasSurvivalMission());
		Assert.True(gm.isLoopTrack);
	}

	[Fact]
	public void TokenChangesWithTheData()
	{
		ServerForm a = new ServerForm();
		a.AddField("client_id", 70L);
		ServerForm same = new ServerForm();
		same.AddField("client_id", 70L);
		ServerForm b = new ServerForm();
		b.AddField("client_id", 71L);

		Assert.Equal(a.GetToken("key"), same.GetToken("key"));
		Assert.NotEqual(a.GetToken("key"), b.GetToken("key"));
		Assert.NotEqual(a.GetToken("key"), a.GetToken("other"));
		Assert.True(ServerForm.IsTokenOf(a.GetForm(), a.GetToken("key"), "key"));
	}

	static string Reply(string data, string token)
	{
		Dictionary<string, object> envelope = new Dictionary<string, object>();
		envelope["status"] = "ok";
		envelope["data"] = data;
		envelope["token"] = token;
		return Prime31.Json.encode(envelope);
	}

	[Fact]
	public void HandshakeAcceptsOnlySignedReplies()
	{
		GameManager gm = NewManager();
		string data = "{\"product_id\":\"coins\",\"order_id\":\"o1\"}";

		ServerResponse good = gm.GetServerResponseObj(Reply(data, ServerForm.Sign(data, "test-signature")));
		Assert.True(gm.CheckServerHandshake(ref good, Custom.DebugType.IAP));
		Assert.Equal("coins", good.data["product_id"]);

		ServerResponse forged = gm.GetServerResponseObj(Reply(data, ServerForm.Sign(data, "other-key")));
		Assert.False(gm.CheckServerHandshake(ref forged, Custom.DebugType.IAP));
		Assert.Null(forged);

		string error = "{\"status\":\"error\",\"error\":\"TOKEN_HATALI\"}";
		ServerResponse refused = gm.GetServerResponseObj(error);
		Assert.False(gm.CheckServerHandshake(ref refused, Custom.DebugType.IAP));
		Assert.True(gm.CheckServerError(error, Custom.DebugType.IAP, false));
		Assert.True(gm.CheckServerError("not json", Custom.DebugType.IAP, false));
	}
}
