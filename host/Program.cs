using System;
using System.IO;
using UnityEngine;

namespace GameHost {
	/// <summary>
	/// The start: does Unity's part (scenes, frames, touches, buttons, a text screen) and reads the
	/// commands, one a line, from the file given as argument or from standard input.
	/// </summary>
	public static class Program {
		public static int Main(string[] args) {
			EngineHost.Echo = true;
			Commands.ApplySettings();
			Commands.Start();
			TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
			string line;
			while (!Commands.Finished && (line = input.ReadLine()) != null) {
				if (line.Trim().Length == 0) continue;
				Console.WriteLine("> " + line.Trim());
				string output = Commands.Run(line);
				if (output.Length > 0) Console.WriteLine(output);
			}
			Commands.Quit();
			return 0;
		}
	}
}
