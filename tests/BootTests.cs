using System.Collections.Generic;
using System.Linq;
using Xunit;

// The start as the host does it: the first start grants the defaults from data/, later starts reload the save.
public class BootTests
{
	static string[] Ids(GameManager gm)
	{
		return gm.vehicleInventory.vehicles.Select(v => v.vehicleId).ToArray();
	}

	[Fact]
	public void FirstStartGrantsTheDefaults()
	{
		GameManager gm = TestBoot.Start(TestBoot.NewSaveDir());

		Assert.True(gm.isReady);
		Assert.Equal(5000, gm.finance.money);
		Assert.Equal(10, gm.finance.gold);
		Assert.Equal(new[] { "hatch" }, Ids(gm));
		Assert.Equal("hatch", gm.vehicleInventory.currentVehicleId);
		Assert.Equal(1, gm.GetUserCurrentVehicle().currentLevel);
		Assert.Equal(new List<int> { 0 }, gm.GetUserCurrentVehicle().colors);
		Assert.Equal(new[] { "Coast", "Desert" }, gm.userTracks);
		Assert.False(gm.CanPlayTrack("Forest"));
		Assert.Equal(3, gm.VehicleCount);
		Assert.Equal(4, gm.modes.Length);
		Assert.Equal(2, gm.seasons.Length);
		Assert.Empty(gm.userEvents);
		Assert.Empty(gm.messages);
		Assert.True(gm.IsGsLoggedIn());
	}

	// The references between the assets (a mode's tracks and cars) and the boot scene's other objects.
	[Fact]
	public void StartLinksTheDatabases()
	{
		GameManager gm = TestBoot.Start(TestBoot.NewSaveDir());

		Assert.Same(gm.tracksByName["Coast"], gm.modes[0].trackInfos[0].trackObj.m_track);
		Assert.Same(gm.GetVehicleById("coupe"), gm.modes[0].vehicles[1].vehicle);
		Assert.Equal(typeof(ChallengerMode), gm.modes[3].modeType.Type);
		Assert.Equal(3, gm.GetVehicleById("hatch").currentSpec.technicSpec.motorCurve.length);
		Assert.Equal(2, gm.GetAIVehicleById("ai_pro").level);
		Assert.Equal(2, gm.overtakeAiVehicles.Length);
		Assert.NotNull(gm.FindAchievement(GPGSIds.achievement_first_cup));
		Assert.Equal(GPGSIds.leaderboard_asphalt, gm.GetLeaderboardId(ScoreType.Distance, "Coast"));
		Assert.Equal(MissionType.Drift, gm.missionTypeDB.missionTypesByName[MissionType.Drift].type);
		Assert.True(StoreManager.Instance && AudioController.Instance && AdManager.Instance && FirebaseManager.Instance && Oyunlarimiz.Instance);
	}

	[Fact]
	public void SecondStartReloadsWhatTheFirstSaved()
	{
		string save = TestBoot.NewSaveDir();
		GameManager gm = TestBoot.Start(save);
		gm.UpdateMoney(30000, PriceType.Money, Operation.Add);
		Assert.True(gm.UnlockVehicle(gm.GetVehicleById("coupe")));
		Assert.True(gm.UpgradeVehicle("hatch", 0, 2000, PriceType.Money));
		gm.UnlockTrack(gm.FindTrackByName("Forest"));
		gm.CreateCareerGame(gm.SelectEventById("s1", "s1e1"));
		gm.UpdateUserCareerEvents(new List<int> { 0, 1 });
		gm.AddMsg(MsgType.NewChallenge, "new_challenge_title", new Dictionary<string, string[]> { { "new_challenge_msg", new[] { "Friend" } } }, MsgAction.GetChallenges);
		gm.SelectVehicle("coupe");

		gm = TestBoot.Start(save);

		Assert.Equal(5000 + 30000 - 20000 - 2000 - 8000, gm.finance.money);
		Assert.Equal(10, gm.finance.gold);
		Assert.Equal(new[] { "hatch", "coupe" }, Ids(gm));
		Assert.Equal("coupe", gm.vehicleInventory.currentVehicleId);
		Assert.Equal(2, gm.GetUserVehicleById("hatch").currentLevel);
		Assert.Equal(0, gm.GetUserVehicleLastUpgrade("hatch"));
		Assert.Equal(135f, gm.GetVehicleById("hatch").currentSpec.technicSpec.maxSpeed);
		Assert.Equal(new[] { "Coast", "Desert", "Forest" }, gm.userTracks);
		Assert.True(gm.IsEventCompleted("s1", "s1e1"));
		Assert.Equal(2, gm.GetCompletedEventMissionCount("s1", "s1e1"));
		Assert.Equal(1, gm.GetNewMsgCount());
		Assert.Equal(new[] { "Friend" }, gm.messages[MsgType.NewChallenge].messages["new_challenge_msg"]);
		Assert.Equal((int)MsgAction.GetChallenges, gm.messages[MsgType.NewChallenge].action);
	}

	[Fact]
	public void OptionsAreSavedAndReloaded()
	{
		string save = TestBoot.NewSaveDir();
		GameManager gm = TestBoot.Start(save);
		Delegates.OnSoundFxStateChanged(false);
		Delegates.OnSoundtrackStateChanged(false);
		Delegates.OnUISoundStateChanged(false);
		Delegates.OnVolumeChanged(0.4f);
		gm.ChangeGraphicQualitySettings(GraphicQuality.LOW);
		gm.ChangeResolutionSettings(ScreenResolution.MID);
		gm.ChangeControlType(ControlType.Pro);
		gm.ChangeControl(Control.TiltAuto);
		gm.ChangeSteeringSens(0.8f);
		gm.ChangeTiltSens(0.3f);
		gm.ChangeAssistState(true);
		gm.ChangeLanguage("Turkish");
		gm.ChangeGameServicesState(false);

		gm = TestBoot.Start(save);

		UserOptions o = gm.options;
		Assert.False(o.soundFx);
		Assert.False(o.music);
		Assert.False(o.uiSound);
		Assert.Equal(0.4f, o.volume);
		Assert.Equal(GraphicQuality.LOW, o.graphicQuality);
		Assert.Equal(ScreenResolution.MID, o.resolution);
		Assert.Equal(ControlType.Pro, o.ctrlType);
		Assert.Equal(Control.TiltAuto, o.ctrl);
		Assert.Equal(0.8f, o.steeringSens);
		Assert.Equal(0.3f, o.tiltSens);
		Assert.True(o.assist);
		Assert.Equal("Turkish", o.language);
		Assert.Equal("Turkish", Localization.language);
		Assert.False(o.gameservices);
		Assert.False(gm.IsGsLoggedIn());
	}

	[Fact]
	public void ResetProfileBringsBackTheDefaults()
	{
		string save = TestBoot.NewSaveDir();
		GameManager gm = TestBoot.Start(save);
		gm.UpdateMoney(50, PriceType.Gold, Operation.Add);
		gm.UpdateMoney(10000, PriceType.Money, Operation.Add);
		Assert.True(gm.UnlockVehicle(gm.GetVehicleById("rallycar")));
		gm.UnlockTrack(gm.FindTrackByName("Forest"));
		gm.CreateCareerGame(gm.SelectEventById("s1", "s1e1"));
		gm.UpdateUserCareerEvents(new List<int> { 0 });
		gm.AddMsg(MsgType.ChallengeResult, "challenge_result_title", new Dictionary<string, string[]>(), MsgAction.None);
		gm.ChangeSteeringSens(0.9f);

		gm.ResetProfile();

		foreach (GameManager started in new[] { gm, TestBoot.Start(save) })
		{
			Assert.Equal(5000, started.finance.money);
			Assert.Equal(10, started.finance.gold);
			Assert.Equal(new[] { "hatch" }, Ids(started));
			Assert.Equal(new[] { "Coast", "Desert" }, started.userTracks);
			Assert.Empty(started.userEvents);
			Assert.Empty(started.messages);
			Assert.Equal(0.5f, started.options.steeringSens);
		}
	}
}
