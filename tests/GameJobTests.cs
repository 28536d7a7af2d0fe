/*
 * Plays the game's jobs through the scripted host. Each test builds a data folder, either new or
 * through Saved, which resumes a 9x9 game at 150 points with a crafted board and three slot
 * shapes. It then runs a command script with Play.Host and checks the text with Play.Line,
 * Contains and substring counts. A drag names a slot, then a column and a row, or "hat". The "> "
 * echo of each command lets a test cut the output at a given step. One test also samples
 * BlockRandomData directly and then resets the static GameController.gameMode.
 */
using System;
using System.IO;
using System.Linq;
using Puzzle.Spawn;
using Xunit;

/// <summary>The game jobs 2-14 of JOBS.md, played through the host.</summary>
public class GameJobTests {
	/// <summary>A started data folder resuming a 9x9 game of that mode at 150 points; prefs are lines added to playerprefs.txt.</summary>
	static string Saved(GameController.GameMode mode, string[] rows, int[] blocks, params string[] prefs) {
		string data = Play.Resume(mode, 9, 150, blocks, rows);
		File.AppendAllLines(Path.Combine(data, "playerprefs.txt"), prefs);
		return data;
	}

	/// <summary>Nine rows: the given ones on top, then full rows.</summary>
	static string[] Board(params string[] top) => top.Concat(Enumerable.Repeat("#########", 9 - top.Length)).ToArray();

	static readonly string[] emptyBoard = Enumerable.Repeat(".........", 9).ToArray();
	// Shapes (BlockRandomData): 0 one cell, 1 two across, 9 square of 2, 10 square of 3.
	static readonly int[] threeBig = { 10, 10, 10 };

	[Fact]
	public void PlayNowStartsAClassicGameOnTheNineByNineBoard() {
		string o = Play.Host(Play.NewData(), "click ButtonPlayNow\nshow");
		Assert.Contains("Scene: GameScene", o);
		Assert.Equal("8 .........", Play.Line(o, "8 "));
		// Rows run from 0 to 8 only, and the classic mode shows no rotate button.
		Assert.Null(Play.Line(o, "9 "));
		Assert.Equal("TextPointsScored: 0", Play.Line(o, "TextPointsScored:"));
		Assert.DoesNotContain("RotateBlock0", Play.Line(o, "Buttons:"));
	}

	[Fact]
	public void PickedSizeAndModeMakeTheGameAndClosingPicksNothing() {
		string o = Play.Host(Play.NewData(), "click ButtonPlay1010WithSize 9\nclick HidePanelMain\nshow\n"
			+ "click ButtonPlay1010WithSize 10\nclick ButtonRotateMode\nshow\nclick PauseGame\nclick BackToHome\n"
			+ "click ButtonPlay1010WithSize 11\nclick ButtonHardMode\nshow");
		Assert.Contains("Scene: MainMenuScene\nPopups: none", o);
		// " 9 " followed by ten cells is the last row of the 10x10 board. "10 " with eleven cells
		// further on is the 11x11 hard board, so the picked size is the board's side.
		Assert.Contains(" 9 ..........\n", o);
		// The rotate buttons show only in the rotate game, which is the part before going home.
		Assert.Contains("RotateBlock0", o.Substring(0, o.IndexOf("> click BackToHome")));
		Assert.Contains("10 ...........\n", o);
		Assert.Contains("home_click_play_square_hard", o);
	}

	[Fact]
	public void HexBoardPlaysInEachMode() {
		string o = Play.Host(Play.NewData(), string.Join("\nclick PauseGame\nclick BackToHome\n",
			new[] { "Classic", "BombMode", "HardMode", "RotateMode" }.Select(m => "click ButtonPlayHex\nclick Button" + m + "\nshow")));
		Assert.Equal(4, o.Split("Scene: GameSceneHex\n").Length - 1);
		// Every hex board opens with padded rows of five and six cells.
		Assert.Equal(4, o.Split(" 0 .....    \n 1 ......   \n").Length - 1);
		foreach (string m in new[] { "classic", "bomb", "hard", "rotate" }) Assert.Contains("home_click_play_hex_" + m, o);
		Assert.Contains("RotateBlock2", Play.Line(o, "Buttons:"));
		string data = Play.Resume(GameController.GameMode.Classic, 0, 235, threeBig, Board());
		File.AppendAllLines(Path.Combine(data, "playerprefs.txt"), new[] { "i bestScoredHex 500" });
		o = Play.Host(data, "click ButtonPlayHex\nclick ButtonClassic\nclick ButtonNo\nwait 1\nshow");
		// On the full board no big square fits, so ButtonNo ends the game at 235, and the stored
		// hex best of 500 is kept.
		Assert.Contains("TextFinalPoints: 235\nTextBest: 500", o);
	}

	[Fact]
	public void DoubleCrossIsSevenBySevenWithoutHatAndShowsItsTutorial() {
		string data = Play.NewData();
		File.AppendAllLines(Path.Combine(data, "playerprefs.txt"), new[] { "i bestScored0 30", "i bestScoredDoubleCross 40" });
		string o = Play.Host(data, "click ButtonPlayDoubleCross\ndrag 0 0 0\nclick ButtonTurorialDoubleCross\nshow");
		// The double cross best comes from its own pref, 40, not from bestScored0's 30.
		Assert.Equal("TextBestScore: 40", Play.Line(o, "TextBestScore:"));
		Assert.Equal("6 .......", Play.Line(o, "6 "));
		Assert.Null(Play.Line(o, "7 "));
		Assert.Contains("=== Group 0:", o);
		Assert.Contains("Popups: CanvasTutorialDoubleCross", o);
		Assert.DoesNotContain("ChangeToNextSkin", Play.Line(o, "Buttons:"));
	}

	[Fact]
	public void DraggedBlocksPlaceClearLinesScoreAndComeAgainInThrees() {
		string data = Saved(GameController.GameMode.Classic, new[] { "#######..", ".........", "#........" }.Concat(emptyBoard.Take(6)).ToArray(), new[] { 1, 0, 0 });
		// "drag 1 0 2" bounces because column 0 of row 2 is filled. "drag 0 7 0" completes row 0
		// for 150 + 2 + 10 = 162. The two one-cell drops after that bring it to 164, and all three
		// slots are then refilled.
		string o = Play.Host(data, "click ButtonPlayNow\ndrag 1 0 2\ndrag 0 7 0\nshow\ndrag 1 4 4\ndrag 2 6 6\nshow");
		Assert.Contains("drag: the block went back to its slot", o);
		Assert.Contains("[sound] returned", o);
		Assert.Contains("0 .........", o);
		Assert.Contains("TextPointsScored: 162", o);
		Assert.Equal("TextPointsScored: 164", Play.Line(o, "TextPointsScored:"));
		Assert.Contains("[sound] newBlocks", o);
		// After the refill, no slot of the last board reads as empty.
		Assert.DoesNotContain("empty", o.Substring(o.LastIndexOf("Board (")));
	}

	[Fact]
	public void MagicHatSwapsForOneCellOpensTheShopWhenEmptyAndIsEarnedPerThousand() {
		string data = Saved(GameController.GameMode.Classic, new[] { ".########" }.Concat(emptyBoard.Skip(1)).ToArray(), new[] { 0, 9, 10 }, "i numMagicHat 1");
		// The first hat turns slot 1's 2x2 square into one cell and leaves 0 hats. The second hat
		// request opens the shop instead. The one cell at column 0 then completes row 0 and
		// empties the board: 150 + 1 + 10 + 1000 = 1161, which passes 1000 and earns a hat.
		string o = Play.Host(data, "click ButtonPlayNow\ndrag 1 hat\nshow\ndrag 2 hat\nshow\nclick ButtonBack\ndrag 0 0 0\nshow\nwait 4\nshow");
		Assert.Contains("hats 0", o);
		Assert.Contains("Slot 1:\n  #\nSlot 2", o);
		Assert.Contains("Popups: CanvasBuyMagicHat", o);
		Assert.Contains("TextPopupBoardClearedBonus: Board cleared! +1000", o);
		Assert.Equal("TextPointsScored: 1161", Play.Line(o, "TextPointsScored:"));
		Assert.Contains("hats 1,", Play.Line(o, "Player:"));
	}

	[Fact]
	public void HintPulsesABlockAfterTenIdleSeconds() {
		string o = Play.Host(Play.NewData(), "click ButtonPlayNow\nwait 8\nshow\nwait 2\nshow");
		int second = o.LastIndexOf("> wait 2");
		// Cutting at the echoed "> wait 2" splits the output at 8 idle seconds, when there is no
		// pulse yet, from 10 seconds, when a block pulses.
		Assert.DoesNotContain("(pulsing)", o.Substring(0, second));
		Assert.Contains("(pulsing)", o.Substring(second));
	}

	[Fact]
	public void PauseMenuTogglesSoundBuysHatsResumesRestartsAndGoesHome() {
		string o = Play.Host(Play.NewData(), "click ButtonPlayNow\nclick PauseGame\nshow\ndrag 0 0 0\nclick ToogleSound\nclick ToogleMusic\n"
			+ "click ButtonBuyMagicHat\nclick HidePanelMain\ndrag 0 0 0\nshow\nclick PauseGame\nclick ButtonRestart\nshow\nclick PauseGame\nclick BackToHome\nshow");
		Assert.Contains("Popups: CanvasPause", o);
		Assert.Contains("drag: the game took no touch", o);
		Assert.Contains("[store] purchase woodenblitz.3_magic_hats", o);
		// The drop after the pause panel closes scores 5, yet no drop sound is logged because
		// ToogleSound turned sound off. Only the last TextPointsScored, after the restart, is 0.
		Assert.Contains("TextPointsScored: 5", o);
		Assert.DoesNotContain("[sound] drop", o);
		Assert.Equal("TextPointsScored: 0", Play.Line(o, "TextPointsScored:"));
		Assert.Contains("Scene: MainMenuScene", o.Substring(o.LastIndexOf("> show")));
		Assert.Contains("sound off, music off", Play.Line(o, "Player:"));
	}

	[Fact]
	public void NoMovesOffersHatOrVideoThenGameOverReportsAndKeepsTheBest() {
		// With hats, the no-move popup offers one. Using it turns slot 0 into a single cell, and
		// one hat spent leaves 2.
		string o = Play.Host(Saved(GameController.GameMode.Classic, Board(".########"), threeBig), "click ButtonPlayNow\nshow\nclick ButtonUseMagicHat\nwait 1\nshow");
		Assert.Contains("Popups: CanvasGameOverUseHat", o);
		Assert.Contains("Slot 0:\n  #\nSlot 1", o);
		Assert.Contains("hats 2,", Play.Line(o, "Player:"));
		// With no hats, the popup offers a video instead, and watching it gives slot 0 the same
		// single cell.
		o = Play.Host(Saved(GameController.GameMode.Classic, Board(".########"), threeBig, "i numMagicHat 0"), "click ButtonPlayNow\nshow\nclick ButtonWatchVideo\nwait 2\nshow");
		Assert.Contains("Popups: CanvasGameOverWatchVideo", o);
		Assert.Contains("Slot 0:\n  #\nSlot 1", o);
		// Declining ends the game. The 150 points go to the leaderboard and become the best, and a
		// new Play Now game starts at 0 instead of resuming.
		o = Play.Host(Saved(GameController.GameMode.Classic, Board(".########"), threeBig), "click ButtonPlayNow\nclick ButtonNo\nwait 1\nshow\nclick BackToHome\nclick ButtonPlayNow\nshow");
		Assert.Contains("[leaderboard] YOUR_LEADERBOARD_ID_CLASSIC_1 150", o);
		Assert.Contains("TextFinalPoints: 150\nTextBest: 150", o);
		Assert.Equal("TextBestScore: 150", Play.Line(o, "TextBestScore:"));
		Assert.Equal("TextPointsScored: 0", Play.Line(o, "TextPointsScored:"));
	}

	[Fact]
	public void BombsCountDownAClearedBombGoesAndABombAtZeroEndsTheGame() {
		string data = Saved(GameController.GameMode.Bomb, new[] { "2#######.", ".........", "3........", "1........" }.Concat(emptyBoard.Skip(4)).ToArray(), new[] { 0, 0, 0 });
		// Clearing row 0 removes bomb 2. Bomb 3 on row 2 counts down to 2, and bomb 1 on row 3
		// reaches zero and ends the game.
		string o = Play.Host(data, "click ButtonPlay1010WithSize 9\nclick ButtonBombMode\ndrag 0 8 0\nwait 2\nshow");
		Assert.Equal("0 .........", Play.Line(o, "0 "));
		Assert.Equal("2 2........", Play.Line(o, "2 "));
		Assert.Contains("[sound] bombExploded", o);
		Assert.Contains("Popups: CanvasGameOver (MainImage: GameOverBombExploded)", o);
	}

	[Fact]
	public void RotateButtonsTurnTheirBlocks() {
		string o = Play.Host(Play.NewData(), "click ButtonPlay1010WithSize 9\nclick ButtonRotateMode\nshow\nclick RotateBlock0\nshow");
		Assert.Contains("Slot 0:\n  ###\n  ..#\n  ..#\n", o);
		// One click turns slot 0 a quarter turn clockwise: its top row ### becomes the right
		// column.
		Assert.Contains("Slot 0:\n  ..#\n  ..#\n  ###\n", o.Substring(o.LastIndexOf("> show")));
	}

	[Fact]
	public void HardModeHasItsOwnBestAndBiggerBlocks() {
		string data = Play.NewData();
		File.AppendAllText(Path.Combine(data, "playerprefs.txt"), "i bestScoredHard0 500\n");
		string o = Play.Host(data, "click ButtonPlay1010WithSize 9\nclick ButtonHardMode\nshow\nclick PauseGame\nclick BackToHome\nclick ButtonPlayNow\nshow");
		Assert.Contains("TextBestScore: 500", o);
		// Hard mode shows its own best of 500, while the classic game started later shows 0.
		Assert.Equal("TextBestScore: 0", Play.Line(o, "TextBestScore:"));
		// Mean cells of 2000 random shapes, classic against hard.
		BlockRandomData shapes = BlockRandomData.getSharedInstance();
		double[] mean = new double[2];
		foreach (GameController.GameMode mode in new[] { GameController.GameMode.Classic, GameController.GameMode.Hard }) {
			GameController.gameMode = mode;
			// The same seed for both modes gives both samples the same random draws. Length / 2
			// counts a shape's cells, and the integer division keeps whole cells.
			UnityEngine.Random.InitState(7);
			mean[mode == GameController.GameMode.Hard ? 1 : 0] = Enumerable.Range(0, 2000).Average(i => shapes.shapes[shapes.RandomShape(false)].Length / 2);
		}
		GameController.gameMode = GameController.GameMode.Classic;
		Assert.True(mean[1] > mean[0] + 0.5, "hard " + mean[1] + ", classic " + mean[0]);
	}

	[Fact]
	public void DailyModeUnlocksAtElevenHundredAndTimesOut() {
		string data = Saved(GameController.GameMode.Classic, new[] { ".########" }.Concat(emptyBoard.Skip(1)).ToArray(), new[] { 0, 0, 0 });
		// The first click on the daily mode shows the locked message. The one-cell drop then
		// scores 150 + 1 + 10 + 1000 = 1161, which passes 1100 and unlocks it. The daily round
		// then runs 90 more seconds until time is up.
		string o = Play.Host(data, "click ButtonDailyMode\nshow\nclick ButtonPlayNow\ndrag 0 0 0\nshow\nclick PauseGame\nclick BackToHome\n"
			+ "click ButtonDailyMode\nshow\nclick ButtonOK\nwait 5\nshow\nwait 90\nshow\nclick ButtonOK\nshow", "GAME_DAILY_MODE=1");
		Assert.Contains("TextMessageDailyModeLocked: Score 1100 points to unlock", o);
		Assert.Contains("TextMessageDailyModeUnlocked: Daily mode unlocked!", o);
		Assert.Contains("Popups: CanvasGameOverDailyModeIntro", o);
		Assert.Contains("TextTime: 01:28", o);
		// Taking the text from "TextTime: 01:28" up to "> wait 90" isolates the board of that one
		// show, which holds 13 '*' cells.
		Assert.Equal(13, o.Substring(o.IndexOf("TextTime: 01:28")).Split("> wait 90")[0].Count(c => c == '*'));
		Assert.Contains("[sound] clockCountDown", o);
		Assert.Contains("TextDailyModeResult: TIME UP!", o);
		Assert.Matches(@"TextDailyCountDown: \d\d:\d\d:\d\d", Play.Line(o, "TextDailyCountDown:"));
		// After the round, the home screen shows a countdown in place of the daily mode button.
		Assert.DoesNotContain("ButtonDailyMode", Play.Line(o, "Buttons:"));
	}
}
