using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
}
