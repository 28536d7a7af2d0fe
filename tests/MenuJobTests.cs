/*
 * Runs the host process on scripted clicks, drags, keys and pause/resume steps, then checks its
 * printed screens and log lines for progress, skins, shop, rewards, sharing, popups, saves, ads,
 * sound and analytics. Each test builds its own data folder with Play.NewData, so prefs, save
 * files and remote config written by the helpers here reach only that test's host runs. A run ends
 * with quit, so state kept between Host calls proves that it was persisted. The last test instead
 * drives the engine in this process through EngineHost and GameHost.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Jobs 15-29: saved progress, skins, shop, rewards, sharing, menus, data, cloud, ads, sound, analytics.</summary>
public class MenuJobTests {
	/// <summary>Sets a PlayerPrefs line ("i key value") in the data folder, or removes the key when line is just "key".</summary>
	static void Pref(string data, string line) {
		// The key is the second space-separated field, e.g. "i isAdmobEnable 0" gives
		// isAdmobEnable; a bare "numMagicHat" has no space and is itself the key.
		string file = Path.Combine(data, "playerprefs.txt"), key = line.Split(' ').Length > 1 ? line.Split(' ')[1] : line;
		// Every stored line must have a second field, since each is split and indexed at [1] to
		// drop any line for the same key.
		var lines = File.ReadAllLines(file).Where(l => l.Split(' ')[1] != key).ToList();
		// A bare key equals line, so nothing is added back and the key ends up removed.
		if (line != key) lines.Add(line);
		File.WriteAllLines(file, lines);
	}

	/// <summary>Writes the remote config lines into the data folder; returns the setting for the host.</summary>
	static string Remote(string data, string lines) {
		// Semicolons become line breaks, so "A=1;B=2" is stored as two lines.
		File.WriteAllText(Path.Combine(data, "remote.txt"), lines.Replace(";", "\n"));
		return "REMOTE_CONFIG_FILE=" + Path.Combine(data, "remote.txt");
	}

	[Fact]
	public void GameInProgressIsResumedAndRestartClearsIt() {
		string data = Play.NewData();
		// The first run plays one drag and quits, which leaves a game in progress in the data
		// folder.
		Play.Host(data, "click ButtonPlayNow\ndrag 0 1 0");
		// The second run resumes it and shows the score and board before the restart.
		string resumed = Play.Host(data, "click ButtonPlayNow\nshow\nclick PauseGame\nclick ButtonRestart");
		Assert.Contains("TextPointsScored: 5", resumed);
		Assert.Contains(" 0 .###.....", resumed);
		// A third run confirms the restart was saved, because the score is back to 0.
		Assert.Equal("TextPointsScored: 0", Play.Line(Play.Host(data, "click ButtonPlayNow\nshow"), "TextPointsScored:"));
	}

	[Fact]
	public void SkinChangesInGameAndSettingsAndDayNightToggles() {
		string output = Play.Host(Play.NewData(), "click ButtonPlayNow\nclick ChangeToNextSkin\nshow\nclick PauseGame\nclick BackToHome\n"
			+ "click ButtonSettings\nclick ButtonSelect2\nclick ButtonToogleDayNight\nshow", "GAME_CHANGE_SKIN=1");
		// This is the in-game show after one skin change at night; the final settings screen is
		// checked next, since Play.Line takes the last match.
		Assert.Contains("skin 1, night", output);
		Assert.EndsWith("skin 2, day", Play.Line(output, "Player:"));
	}

	[Fact]
	public void HatShopTutorialAndStoreAnswerUnpaidAndRemovedAdsNotice() {
		string data = Play.NewData();
		string output = Play.Host(data, "click ButtonPlayNow\nclick ShowCanvasBuyMagicHat\nclick ButtonQuestion\nshow\nclick ButtonNextPage\nshow\n"
			+ "click ButtonNextPage\nclick ButtonBuyMagicHat\nclick ButtonNoAds\nshow");
		Assert.Contains("TextPage: 1/2", output);
		Assert.Contains("TextPage: 2/2", output);
		Assert.Contains("[store] purchase woodenblitz.3_magic_hats declined", output);
		Assert.Contains("[store] purchase woodenblitz.removead declined", output);
		// Both purchases are declined, so the hat shop popup stays the last one shown.
		Assert.Equal("Popups: CanvasBuyMagicHat", Play.Line(output, "Popups:"));
		// A started folder begins with 3 hats, and declined purchases leave that count unchanged.
		Assert.StartsWith("Player: hats 3, ads on", Play.Line(output, "Player:"));
		// Once ads are marked off in prefs, ButtonNoAds opens the removed-ads popup.
		Pref(data, "i isAdmobEnable 0");
		Assert.Equal("Popups: CanvasDidRemoveAds", Play.Line(Play.Host(data, "click ButtonNoAds\nshow"), "Popups:"));
	}

	[Fact]
	public void RewardedAdOnMenuGivesHatsInRemoteRange() {
		string data = Play.NewData();
		string output = Play.Host(data, "click ButtonPlayNow\nclick PauseGame\nclick BackToHome\nclick ButtonWatchAds\nshow",
			Remote(data, "Wood_MagicHatMinReward=4;Wood_MagicHatMaxReward=5"));
		Assert.Contains("[ads] rewarded video shown", output);
		// Starting from 3 hats, a reward of 4 or 5 gives 7 or 8.
		Assert.Matches(@"Player: hats (7|8),", output);
		Assert.Matches(@"You received (4|5) Magic Hats!", output);
	}

	[Fact]
	public void FreeGiftGivesHatsThenCountsDown() {
		string data = Play.NewData();
		string output = Play.Host(data, "click ReceiveGift\nshow", Remote(data, "Wood_FreeGiftValue=2;Wood_FreeGiftTime=4"));
		// 3 hats plus the gift value of 2 gives 5.
		Assert.StartsWith("Player: hats 5,", Play.Line(output, "Player:"));
		// The gift time of 4 is expected to show as a countdown just under four hours.
		Assert.Equal("TextGiftCountdown: 03:59:59", Play.Line(output, "TextGiftCountdown:"));
		Assert.DoesNotContain("ReceiveGift", Play.Line(output, "Buttons:"));
	}

	[Fact]
	public void SharingOpensUrlAndFirstShareOfEachGivesRemoteReward() {
		string data = Play.NewData();
		string output = Play.Host(data, "click ButtonMoreSettings\nclick ShareFacebook\npause\nresume\nclick ShareTwitter\npause\nresume\n"
			+ "click ShareFacebook\npause\nresume\nshow", Remote(data, "Wood_ShareOnSocialReward=2"));
		Assert.Contains("[url] https://www.facebook.com/sharer/", output);
		Assert.Contains("[url] https://twitter.com/intent/tweet?", output);
		// 3 hats plus 2 for Facebook and 2 for Twitter gives 7; the repeated Facebook share adds
		// nothing.
		Assert.StartsWith("Player: hats 7,", Play.Line(output, "Player:"));
	}

	[Fact]
	public void MoreGamesButtonLoadsImageAndOpensStorePage() {
		string data = Play.NewData();
		File.WriteAllBytes(Path.Combine(data, "game.png"), new byte[] { 137, 80, 78, 71 });
		// The wait before show gives the host time to set the image before it is printed.
		string output = Play.Host(data, "wait 1\nshow\nclick ShowGame0",
			Remote(data, "Wood_MoreGamesData=file://" + Path.Combine(data, "game.png") + "&com.example.other"));
		Assert.Contains("GameImage0: image", output);
		Assert.Contains("[url] market://details?id=com.example.other", output);
	}

	[Fact]
	public void LeaderboardRateTutorialAndMoreSettingsPopup() {
		string output = Play.Host(Play.NewData(), "click ButtonLeader\nclick ButtonRate\nclick ButtonMoreSettings\nshow\nclick ButtonClose\nshow\n"
			+ "click ButtonShowTutorial\nshow");
		Assert.Contains("[leaderboard] no scores", output);
		Assert.Contains("[url] market://details?id=", output);
		Assert.Contains("Popups: CanvasMoreSettingsPopup", output);
		// The trailing newline makes the match a whole line, so "none" is checked exactly.
		Assert.Contains("Popups: none\n", output);
		Assert.Equal("Scene: TutorialScene", Play.Line(output, "Scene:"));
	}

	[Fact]
	public void BackKeyExitDialogNoClosesYesQuits() {
		string output = Play.Host(Play.NewData(), "key escape\nshow\nclick ButtonNo\nshow\nkey escape\nclick ButtonYes\nshow");
		Assert.Contains("Popups: CanvasExitGame", output);
		Assert.Equal("Popups: none", Play.Line(output, "Popups:"));
		Assert.Contains("[app] quit", output);
		// The host echoes each command as "> ...", so no echoed show after the quit line means the
		// later command never ran.
		Assert.DoesNotContain("> show", output.Substring(output.IndexOf("[app] quit")));
	}

	[Fact]
	public void PlayerDataSavedOnPauseLoadedAtStartAndOldSaveFileRead() {
		string data = Play.NewData();
		Play.Host(data, "click ReceiveGift\npause");
		// A new run after pause sees 4 hats, 3 plus the one gift, so pause saved them.
		Assert.StartsWith("Player: hats 4,", Play.Line(Play.Host(data, "show"), "Player:"));
		// Prefs without player data: the old binary save file is read.
		Pref(data, "numMagicHat");
		using (FileStream f = File.Create(Path.Combine(data, "savedGames.gd"))) {
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(f, new GameData { numMagicHat = 8, isSoundOff = true });
		}
		Assert.StartsWith("Player: hats 8, ads on, sound off", Play.Line(Play.Host(data, "show"), "Player:"));
	}

	[Fact]
	public void CloudSaveLoadedOnFirstRunAndSavedAfterChanges() {
		// An unstarted folder makes this the first run, when the cloud copy is read.
		string data = Play.NewData(false), cloud = Path.Combine(data, "savedgames", "gamedata.bin");
		Directory.CreateDirectory(Path.GetDirectoryName(cloud));
		File.WriteAllBytes(cloud, new GameData { numMagicHat = 7, isAdmobEnable = false }.ToBytes());
		string output = Play.Host(data, "show", "GAME_SAVE_GAME_DATA=1");
		Assert.Contains("[cloud] loaded", output);
		Assert.StartsWith("Player: hats 7, ads off", Play.Line(output, "Player:"));
		Assert.Contains("[ads] banner hidden", output);
		Assert.Contains("[cloud] saved", Play.Host(data, "click ReceiveGift", "GAME_SAVE_GAME_DATA=1"));
		// Reading the cloud file back gives 7 plus the gift, that is 8, so the save happened after
		// the change.
		Assert.Equal(8, new GameData(File.ReadAllBytes(cloud)).numMagicHat);
	}

	[Fact]
	public void AdsStartAndInterstitialsFollowRemotePercentages() {
		string data = Play.NewData();
		// The first interstitial request is skipped; home shows at 100 %, restart never at 0 %, resume at 100 %.
		string output = Play.Host(data, "click ButtonPlayNow\nclick PauseGame\nclick BackToHome\nclick ButtonPlayNow\nclick PauseGame\n"
			+ "click ButtonRestart\nclick PauseGame\nclick BackToHome\npause\nresume",
			Remote(data, "Wood_InterstitialHomePercent=100;Wood_InterstitialReplayPercent=0;Wood_InterstitialSplashAdsPercent=100"));
		Assert.Contains("[ads] banner shown", output);
		// Given the first request is skipped, exactly two interstitials are expected in the whole
		// run.
		Assert.Equal(2, Regex.Matches(output, @"\[ads\] interstitial shown").Count);
		int restart = output.IndexOf("> click ButtonRestart");
		// Only the text between the restart click and the next pause click is checked, where the 0
		// % replay setting applies.
		Assert.DoesNotContain("[ads] interstitial shown", output.Substring(restart, output.IndexOf("> click PauseGame", restart) - restart));
	}

	[Fact]
	public void SoundPlaysClipsAndFollowsSettings() {
		string data = Play.NewData();
		string output = Play.Host(data, "click ButtonPlayNow\ndrag 0 1 0\ndrag 1 hat\nclick PauseGame\nclick ToogleSound\nclick ToogleMusic\n"
			+ "click HidePanelMain\ndrag 2 0 5\nclick PauseGame\nclick ToogleMusic");
		Assert.Contains("[sound] drop", output);
		Assert.Contains("[sound] newMagicHat", output);
		// The slice runs from turning sound off to turning music back on, during which no sound
		// may be logged.
		int off = output.IndexOf("> click ToogleSound"), on = output.LastIndexOf("> click ToogleMusic");
		Assert.DoesNotContain("[sound]", output.Substring(off, on - off));
		Assert.Contains("[sound] musicBackground", output.Substring(on));
		// A new run on the same folder still has sound off, so no click sound is logged.
		Assert.DoesNotContain("[sound] buttonClicked", Play.Host(data, "click ButtonSettings"));
	}

	[Fact]
	public void AnalyticsLogsScreensEventsAndPlayCounts() {
		string data = Play.NewData();
		// A count of 19 means this one game makes 20.
		Pref(data, "i key_play_game 19");
		string output = Play.Host(data, "click ButtonPlayNow\nclick PauseGame\nclick ButtonRestart");
		Assert.Contains("[analytics] screen Home", output);
		Assert.Contains("[analytics] screen Game", output);
		Assert.Contains("[analytics] event pause_click_restart", output);
		// Only one play_game_2x_times event may appear, and it must be the one for 20.
		Assert.Single(Regex.Matches(output, "play_game_2._times"));
		Assert.Contains("[analytics] event play_game_20_times", output);
	}

	[Fact]
	public void SmallSceneComponentsWork() {
		string output = Play.Host(Play.NewData(), "show\nclick CloseCanvas\nshow");
		Assert.Contains("TextDebug: ", output);
		// After CloseCanvas no later output may mention TextDebug.
		Assert.DoesNotContain("TextDebug", output.Substring(output.IndexOf("> click CloseCanvas")));
		// The saved DoubleCross game has a 7-wide board whose first row has six tiles and one
		// empty cell.
		string data = Play.Resume(GameController.GameMode.DoubleCross, 7, 0, new[] { 0, 0, 0 }, "######.");
		Pref(data, "i " + DailyModeButton.keyUnlocked + " 1");
		EngineHost.Reset(data);
		// The static flag is on only for Start and is cleared at once, so later code in this
		// process sees it off.
		VersionConfig.DAILY_MODE = true;
		GameHost.Commands.Start();
		VersionConfig.DAILY_MODE = false;
		Assert.Equal(Vector2.one, GameObject.Find("Logo").GetComponent<RectTransform>().sizeDelta);
		Assert.Equal(Vector2.one, GameObject.Find("Star2").GetComponent<RectTransform>().sizeDelta);
		Assert.True(GameObject.Find("Halo").transform.eulerAngles.z != 0f && GameObject.Find("ImageGift").transform.localScale.x > 1f);
		GameHost.Commands.Run("click ButtonPlayDoubleCross");
		GameObject block = GameController.sharedGameController.blockList.GetComponent<BlockList>().blocks[0];
		Vector2 grab = Camera.main.WorldToScreenPoint(block.GetComponent<BoxCollider>().bounds.center);
		EngineHost.SetTouches(new Touch { position = grab, phase = TouchPhase.Began });
		EngineHost.Frame();
		// The shift moves the block so its top-left lands at (6, 0), the empty cell of the first
		// row.
		Vector3 shift = GameController.sharedGameController.board.GetComponent<Board>().GetBlockPositionForTopLeft(block, 6, 0) - block.transform.position;
		// The world shift is converted back to a screen position for the moved touch.
		EngineHost.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(Camera.main.ScreenToWorldPoint(grab) + shift), phase = TouchPhase.Moved });
		// Running 0.35 seconds lets the drop and its effects play.
		EngineHost.Run(0.35f);
		SmileFace[] smiles = EngineHost.AllObjects().Select(o => o.GetComponent<SmileFace>()).Where(f => f && f.gameObject.activeInHierarchy).ToArray();
		// The test expects seven active faces, matching the 7-wide board.
		Assert.Equal(7, smiles.Length);
		Assert.All(smiles, f => Assert.Equal("Smile1", f.sp.sprite.name));
		// The in-process engine must have logged no exceptions during any of these steps.
		Assert.Equal(0, EngineHost.ExceptionCount);
	}
}
