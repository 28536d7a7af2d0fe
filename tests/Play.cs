using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Puzzle.Spawn;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the start (host/) in its own process, as a person would: a fresh data folder for each test,
/// commands on standard input, and all it printed back.
/// </summary>
public static class Play {
	static readonly string hostDll = Path.Combine(AppContext.BaseDirectory, "Host.dll");
	static string pastTutorial;

	/// <summary>A new empty data folder; with started, one that has had its first start (tutorial).</summary>
	public static string NewData(bool started = true) {
		string dir = Path.Combine(Path.GetTempPath(), "blockpuzzle-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		if (started) {
			if (pastTutorial == null) {
				string first = NewData(false);
				Assert.Contains("Scene: TutorialScene", Host(first, "show"));
				pastTutorial = first;
			}
			foreach (string f in Directory.GetFiles(pastTutorial)) {
				File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
			}
		}
		return dir;
	}

	/// <summary>
	/// Runs the host on the script (lines) with GAME_DATA_PATH=data and more KEY=VALUE settings;
	/// fails when it logs an exception or does not end in time.
	/// </summary>
	public static string Host(string data, string script, params string[] settings) {
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + hostDll + "\"") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			UseShellExecute = false, WorkingDirectory = data,
		};
		start.Environment["GAME_DATA_PATH"] = data;
		start.Environment["GAME_SEED"] = "7";
		foreach (string s in settings) {
			int i = s.IndexOf('=');
			start.Environment[s.Substring(0, i)] = s.Substring(i + 1);
		}
		using Process p = Process.Start(start);
		p.StandardInput.Write(script + "\nquit\n");
		p.StandardInput.Close();
		var err = p.StandardError.ReadToEndAsync();
		string output = p.StandardOutput.ReadToEnd();
		Assert.True(p.WaitForExit(120000), "host did not end");
		output += err.Result;
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("exception:", output);
		return output;
	}

	/// <summary>The last `show` screen's line that starts with the prefix (trimmed), or null.</summary>
	public static string Line(string output, string prefix) {
		return output.Split('\n').Select(l => l.Trim()).LastOrDefault(l => l.StartsWith(prefix));
	}

	/// <summary>
	/// A started data folder whose saved game for that mode and board (size, or 0 for hex) is the
	/// rows ('.' empty, '#' tile, '*' ice, a digit: bomb count), the slots' shapes and the score.
	/// </summary>
	public static string Resume(GameController.GameMode mode, int size, int points, int[] slots, params string[] rows) {
		string data = NewData();
		EngineHost.Reset(data);
		GameData.CreateNewGameData();
		GameData.GetSharedGamedata().isHex = size == 0;
		GameController.gameMode = mode;
		Board.matrixWidth = Board.matrixHeight = size;
		int n = size == 0 ? 2 * Board.N + 1 : size;
		TileData[,] m = new TileData[n, n];
		for (int r = 0; r < n; r++) {
			for (int c = 0; c < n; c++) {
				char ch = r < rows.Length && c < rows[r].Length ? rows[r][c] : '.';
				m[r, c] = new TileData { shapeIndex = ch == '#' || char.IsDigit(ch) ? 0 : -1, isIce = ch == '*', bombCount = char.IsDigit(ch) ? ch - '0' : 0 };
			}
		}
		ProgressData.SaveGameProgress1010(new GameProgress1010 { matrix = m, blockList = slots, pointsScored = points });
		GameData.CreateNewGameData();
		GameController.gameMode = GameController.GameMode.Classic;
		Board.matrixWidth = Board.matrixHeight = VersionConfig.DELTA_SIZE;
		return data;
	}
}
