/*
 * Checks board rules end to end. Each test builds a data folder, mostly a crafted board through
 * Play.Resume, then runs a script of click, drag, wait and show commands through Play.Host and
 * asserts on the text it returns. Grid and Empty turn that text into compact board strings with
 * rows joined by '|', so a whole board compares in one Assert.Equal. A drag names a slot, then a
 * column, then a row. Two tests also call EngineHost, GameController or ProgressData directly
 * after the scripted run.
 */
using System;
using System.IO;
using System.Linq;
using Puzzle.Spawn;
using UnityEngine;
using Xunit;

/// <summary>Board rules, mostly on crafted boards the host resumes: fit, clears, score, bombs, hats, ice.</summary>
public class BoardRuleTests {
	/// <summary>The last shown board, rows joined by '|'.</summary>
	static string Grid(string output) {
		string[] lines = output.Split('\n');
		int from = Array.FindLastIndex(lines, l => l.StartsWith("Board")) + 2;
		// Substring(3) drops the row label, such as " 0 " or "10 ". TrimEnd removes the padding
		// that hex rows carry, so " 0 .....    " becomes ".....". Rows stop at the first line
		// starting "Slot".
		return string.Join("|", lines.Skip(from).TakeWhile(l => !l.StartsWith("Slot")).Select(l => l.Substring(3).TrimEnd()));
	}

	/// <summary>
	/// Empty(3, 9) gives ".........|.........|.........", which is how Grid returns blank rows.
	/// </summary>
	static string Empty(int n, int width) {
		return string.Join("|", Enumerable.Repeat(new string('.', width), n));
	}

	[Fact]
	public void BlockFitsOnlyOnEmptyCellsAndRowAndColumnClearTogether() {
		string data = Play.Resume(GameController.GameMode.Classic, 9, 0, new[] { 1, 0, 0 },
			"#...#....", "....#....", "....#....", "....#....", "####.####", "....#....", "....#....", "....#....", "....#....");
		string output = Play.Host(data, "click ButtonPlayNow\ndrag 0 3 4\ndrag 0 8 0\ndrag 1 4 4\nshow");
		// The two-across block in slot 0 comes back twice. At column 3 of row 4 the cell is
		// already filled, and at column 8 of row 0 its second cell would fall off the nine-column
		// board. The one-cell block then fills the centre and clears row 4 and column 4, leaving
		// only the cell at column 0 of row 0.
		Assert.Equal(2, output.Split("drag: the block went back to its slot").Length - 1);
		Assert.Equal("#........|" + Empty(8, 9), Grid(output));
		// 1 cell + 10 x (1 + 2) for two lines.
		Assert.Equal("TextPointsScored: 31", Play.Line(output, "TextPointsScored:"));
	}

	[Fact]
	public void HexSingleCellClearsALineOfEachAxis() {
		string data = Play.Resume(GameController.GameMode.Classic, 0, 0, new[] { 19, 19, 19 },
			"#.#.#", ".#..#.", "..#.#..", "...##...", "####.####", "...##...", "..#.#..", ".#..#.", "#...#");
		string output = Play.Host(data, "click ButtonPlayHex\nclick ButtonClassic\ndrag 0 4 4\nshow");
		// Only the cell at column 2 of row 0 is left, since it lies on none of the three lines
		// through the centre.
		Assert.Equal("..#..|......|.......|........|.........|........|.......|......|.....", Grid(output));
		// 1 cell + 10 x (1 + 2 + 3) for three lines.
		Assert.Equal("TextPointsScored: 61", Play.Line(output, "TextPointsScored:"));
	}

	[Fact]
	public void ClearedBombIsGoneOthersCountDownAndExplodeAtZero() {
		string data = Play.Resume(GameController.GameMode.Bomb, 9, 0, new[] { 0, 0, 0 },
			"1#######.", "", "", "", "", ".....2...");
		string output = Play.Host(data, "click ButtonPlay1010WithSize 9\nclick ButtonBombMode\ndrag 0 8 0\nshow\ndrag 1 8 8\nwait 3\nshow");
		// Cutting at the echoed "> drag 1" keeps the output of the first drop only. There,
		// clearing row 0 removed bomb 1, and bomb 2 counted down to 1.
		string first = output.Substring(0, output.IndexOf("> drag 1"));
		Assert.Equal(Empty(5, 9) + "|.....1...|" + Empty(3, 9), Grid(first));
		Assert.DoesNotContain("bombExploded", first);
		// The second one-cell drop counts that bomb from 1 down to zero, and it explodes.
		Assert.Contains("[sound] bombExploded", output);
		Assert.Equal("Popups: CanvasGameOver (MainImage: GameOverBombExploded)", Play.Line(output, "Popups:"));
	}

	[Fact]
	public void AllClearBonusAndHatsPerThousandCountTheResumedScore() {
		string data = Play.Resume(GameController.GameMode.Classic, 9, 1990, new[] { 0, 0, 0 }, "########.");
		string output = Play.Host(data, "click ButtonPlayNow\ndrag 0 8 0\nwait 6\nshow");
		// 1990 + 1 + 10 + 1000: hats for 3000 against 1 already granted for 1990.
		Assert.Equal("TextPointsScored: 3001", Play.Line(output, "TextPointsScored:"));
		Assert.Equal("TextNumMagicHat: 5", Play.Line(output, "TextNumMagicHat:"));
		data = Play.Resume(GameController.GameMode.DoubleCross, 7, 0, new[] { 0, 0, 0 }, "######.");
		output = Play.Host(data, "click ButtonPlayDoubleCross\ndrag 0 6 0\nwait 6\nshow");
		// In double cross the same clear of a whole 7-wide board scores only 1 + 10 = 11, without
		// the 1000 bonus.
		Assert.Equal("TextPointsScored: 11", Play.Line(output, "TextPointsScored:"));
	}

	[Fact]
	public void SavedGameResumesOnlyInItsModeAndSizeAndDailyIsNotKept() {
		string data = Play.Resume(GameController.GameMode.Bomb, 10, 500, new[] { 0, 0, 0 }, "##3");
		string home = "\nclick PauseGame\nclick BackToHome\nclick ButtonPlay1010WithSize ";
		string output = Play.Host(data, "click ButtonPlay1010WithSize 9\nclick ButtonBombMode\nshow"
			+ home + "10\nclick ButtonClassic\nshow" + home + "10\nclick ButtonBombMode\nshow");
		string[] points = output.Split('\n').Where(l => l.StartsWith("TextPointsScored:")).ToArray();
		// The save is a 10-sized bomb game, so it resumes only in the third run. The size-9 bomb
		// game and the size-10 classic game each start at 0.
		Assert.Equal("TextPointsScored: 0,TextPointsScored: 0,TextPointsScored: 500", string.Join(",", points));
		Assert.Equal("##3.......|" + Empty(9, 10), Grid(output));
		EngineHost.Reset(data);
		GameController.gameMode = GameController.GameMode.DailyMode;
		ProgressData.SaveGameProgress1010(new GameProgress1010());
		// A saved game of the daily mode reads back as null.
		Assert.Null(ProgressData.GetGameProgress1010());
		// gameMode is static, so it is put back to Classic for the tests that follow.
		GameController.gameMode = GameController.GameMode.Classic;
	}

	/// <summary>Daily round (seed 7): ice stays until its line clears; the last ice cleared wins.</summary>
	[Fact]
	public void IceBreaksOnlyWithItsLineAndNoIceLeftWinsTheDailyRound() {
		string data = Play.NewData();
		File.AppendAllText(Path.Combine(data, "playerprefs.txt"), "i daily_mode_unlocked 1\n");
		string output = Play.Host(data, "click ButtonDailyMode\nclick ButtonOK\nwait 3.5\nshow\ndrag 0 1 1\ndrag 1 2 7\ndrag 2 3 6\ndrag 0 5 0\nshow\n"
			+ "drag 1 3 4\ndrag 2 3 5\ndrag 2 4 1\ndrag 1 0 7\ndrag 0 6 8\ndrag 1 3 6\ndrag 0 3 1\ndrag 2 8 7\ndrag 0 5 6\ndrag 2 4 5\ndrag 1 1 0\n"
			+ "drag 2 1 1\ndrag 0 6 6\ndrag 1 5 3\ndrag 2 3 2\ndrag 0 0 2\ndrag 1 6 0\ndrag 0 1 5\ndrag 1 0 5\nwait 6\nshow\nclick ButtonClickReward1\nwait 3\nshow", "GAME_DAILY_MODE=1");
		string[] shows = output.Split("> show");
		// Each part after an echoed "> show" holds that show's board. The '*' cells number 13
		// after the first four drops, 13 again after the next nineteen, and none at the end.
		Assert.Equal(new[] { 13, 13, 0 }, shows.Skip(1).Take(3).Select(s => Grid(s).Count(c => c == '*')));
		Assert.Contains("[sound] iceBroken", output);
		Assert.Contains("Popups: MessageDailyModeAllCleared, CanvasGameOverDailyModeWon", output);
		Assert.Matches(@"You earned [1-5] hat\(s\)", output);
	}
}
