using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using Xunit;

// The rules the game's plain types and Custom carry, through the game's own callers where there
// is one (challenges, missions, replays as UserBase stores them).
public class TypesTests
{
	// Score choice: a time trial is won by the lower time, and a missing time (0) never wins.
	[Fact]
	public void ChallengeScoresKeepTheBetterOneForTheirType()
	{
		ChallengeData challenger = new ChallengeData();
		challenger.isChallengerGame = true;
		challenger.mission = new Mission();
		challenger.mission.missionType = MissionType.TimeTrial;
		challenger.SetScore(65000);
		challenger.SetScore(70000);
		// SetScore is fed in an unsorted order: 65000, then a worse 70000, then 61500. For a time
		// trial the lowest, 61500, must be the one kept.
		challenger.SetScore(61500);
		Assert.Equal(61500, challenger.mission.targetScore);
		// The visual score is the kept score in seconds: 61500 / 1000 = 61.5.
		Assert.Equal(61.5f, challenger.mission.visualTargetScore);

		// The same two scores give opposite results by type. A time of 59000 beats 60000, but a
		// distance of 59000 loses to it.
		ChallengedGame timed = Challenged(MissionType.TimeTrial, 60000, 59000);
		Assert.True(timed.isWinner());
		Assert.False(timed.isLoser());
		ChallengedGame distance = Challenged(MissionType.Distance, 60000, 59000);
		Assert.True(distance.isLoser());

		// Classic also keeps the lower score, but 0 counts as missing. So 0 against 900 gives 900,
		// while 3 against 2 gives 2.
		Assert.Equal(900, Custom.GetMaxScore(MissionType.Classic, 0, 900));
		Assert.Equal(2, Custom.GetMaxScore(MissionType.Classic, 3, 2));
		Assert.Equal(40000, Custom.GetBestScore(ScoreType.TimeTrial, 40000, 52000));
		Assert.Equal(52000, Custom.GetBestScore(ScoreType.Drift, 40000, 52000));
	}

	static ChallengedGame Challenged(MissionType type, long challengerScore, long challengedScore)
	{
		ChallengedGame game = new ChallengedGame();
		game.challenger_result = new ChallengerGame();
		game.challenger_result.mission = new Mission();
		game.challenger_result.mission.missionType = type;
		game.challenger_result.mission.targetScore = challengerScore;
		game.challenged_score = challengedScore;
		return game;
	}

	// Time trial scores are kept in thousandths and shown as minutes, seconds and thousandths.
	[Fact]
	public void TimeTrialScoresAreThousandthsShownAsMinutes()
	{
		PlayerMission mission = new PlayerMission();
		mission.mission.missionType = MissionType.TimeTrial;
		mission.mission.targetScore = 61500;
		// 83.5 seconds is stored as 83500 thousandths and shown as 1:23.500.
		mission.playerScore.Value = 83.5f;

		Assert.Equal(83500, mission.playerLongScore);
		Assert.Equal("1:23.500", mission.toString(true));
		Assert.Equal("1:01.500", mission.toString(false));
		Assert.Equal("0:00.000", Custom.ToScoreFormat(ScoreType.TimeTrial, 0));
		// 3725 seconds is 1h 2m 5s, and the readable form drops the seconds.
		Assert.Equal("1h 2m", Custom.ToReadableTime(3725));
	}

	[Fact]
	public void IsPassTimeCountsUtcSecondsSinceTheStamp()
	{
		long now = Custom.UtcTimestampNow();
		// The range allows one second because the clock can tick between the two reads.
		Assert.InRange(now, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		// Exactly 3600 seconds elapsed already counts as passed, while 3000 does not.
		Assert.True(Custom.IsPassTime(now - 3600, 3600));
		Assert.False(Custom.IsPassTime(now - 3000, 3600));
		// A zero stamp lies far in the past, so it passes any realistic wait.
		Assert.True(Custom.IsPassTime(0, 3 * 24 * 60 * 60));
		Assert.Equal(now, new DateTimeOffset(Custom.UtcTimestampToDate(now)).ToUnixTimeSeconds());
	}

	[Fact]
	public void FinanceCoversAmountsOnlyInItsOwnCurrency()
	{
		UserFinance finance = new UserFinance(500, 3);
		Assert.True(finance.HasAmount(PriceType.Money, 500));
		Assert.False(finance.HasAmount(PriceType.Money, 501));
		Assert.True(finance.HasAmount(PriceType.Gold, 3));
		Assert.False(finance.HasAmount(PriceType.Gold, 4));
	}

	// Statistics are written with the mode's name (UserBase.UpdateStatics) and read with its type.
	[Fact]
	public void StaticsAddUpPerModeAndTrack()
	{
		UserStatics statics = new UserStatics();
		statics.UpdateStats(typeof(Asphalt).ToString(), "Desert", Results(2, 1200, 5, 300));
		statics.UpdateStats(typeof(Asphalt).ToString(), "City", Results(1, 800, 2, 900));
		statics.UpdateStats(typeof(Asphalt).ToString(), "Desert", Results(0, 1500, 1, 100));
		statics.UpdateStats(typeof(Rally).ToString(), "Desert", Results(3, 5000, 9, 5000));

		// An empty track sums every track of the mode. Asphalt has 2+1+0 cups, and the Rally run
		// is left out.
		Assert.Equal(3, statics.GetTotalCups(typeof(Asphalt), string.Empty));
		Assert.Equal(2, statics.GetTotalCups(typeof(Asphalt), "Desert"));
		Assert.Equal(3500, statics.GetTotalDistance(typeof(Asphalt), string.Empty));
		Assert.Equal(8, statics.GetTotalOvertake(typeof(Asphalt), string.Empty));
		// The best drift is the maximum, not a sum. It is 900 over all tracks and 300 on Desert
		// alone.
		Assert.Equal(900, statics.GetBestDrift(typeof(Asphalt), string.Empty));
		Assert.Equal(300, statics.GetBestDrift(typeof(Asphalt), "Desert"));
		Assert.Equal(1500, statics.GetBestDistance(typeof(Asphalt), string.Empty));
		// A mode with no recorded races reads as 0.
		Assert.Equal(0, statics.GetTotalCups(typeof(Offroad), string.Empty));
	}

	static LevelResults Results(int cups, long distance, int overtakes, int drift)
	{
		LevelResults results = new LevelResults();
		for (int i = 0; i < cups; i++)
			results.cups.Add(CupType.Gold);
		results.distanceScore = distance;
		results.overtakeScore = overtakes;
		results.driftScore = drift;
		return results;
	}

	// A replay goes to JSON and back the two ways UserBase reads it: GetChallengeReplay parses the
	// decoded object, DownloadWaitingChallenge decodes the type.
	[Fact]
	public void ReplaySnapshotsSurviveJson()
	{
		List<Snapshot> snapshots = new List<Snapshot>();
		snapshots.Add(new Snapshot(new Vector3(1.5f, 0.25f, -3f), new Quaternion(0f, 0.6f, 0f, 0.8f)));
		// The last component makes this a unit quaternion: 0.1² + 0.2² + 0.3² + 0.9273618² ≈ 1.
		snapshots.Add(new Snapshot(new Vector3(2f, 0.25f, -1.125f), new Quaternion(0.1f, 0.2f, 0.3f, 0.9273618f)));
		ReplayData data = new ReplayData();
		data.player = new ReplayObject(snapshots, new List<float> { 0f, 0.5f }, "car2", VehiclePaintStyle.Sticker, 1, RacerType.Player);

		string json = Json.encode(data.toSavedReplayObject());

		ReplayData parsed = SavedReplayObject.Parse(Json.decodeObject<object>(Json.jsonDecode(json))).toReplayData();
		ReplayData decoded = Json.decode<SavedReplayObject>(json).toReplayData();
		foreach (ReplayData back in new ReplayData[] { parsed, decoded })
		{
			Assert.Equal(2, back.player.snapshots.Count);
			for (int i = 0; i < snapshots.Count; i++)
			{
				// Exact equality holds only if each float survives the JSON text unchanged.
				Assert.Equal(snapshots[i].position, back.player.snapshots[i].position);
				Assert.Equal(snapshots[i].rotation, back.player.snapshots[i].rotation);
			}
			Assert.Equal(new List<float> { 0f, 0.5f }, back.player.times);
			Assert.Equal(VehiclePaintStyle.Sticker, back.player.vehicleStyle);
			Assert.Equal("car2", back.player.vehicleId);
		}
	}
}
