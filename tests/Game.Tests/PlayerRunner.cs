/*
 * Test helper: runs the console player (stubs/Player) as a child process, as a user starts it, with a command
 * script on standard input and its own save folder (PERSISTENT_DATA_PATH), and returns what it printed.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Game.Tests
{
	public sealed class PlayerRunner
	{
		/// <summary>The save folder of this runner; kept between runs so that a restart reads what was saved.</summary>
		public string SaveFolder { get; } = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

		/// <summary>Standard output of the last run.</summary>
		public string Output { get; private set; }

		/// <summary>Standard error of the last run: the engine's log.</summary>
		public string Log { get; private set; }

		public PlayerRunner() { Directory.CreateDirectory(SaveFolder); }

		/// <summary>Starts the player, types the script's lines, waits for it to end (at most two minutes).</summary>
		public PlayerRunner Run(params string[] script)
		{
			string folder = AppContext.BaseDirectory;
			var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(folder, "Player.dll") + "\"")
			{
				WorkingDirectory = folder,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			info.Environment["PERSISTENT_DATA_PATH"] = SaveFolder;
			using (Process process = Process.Start(info))
			{
				var error = process.StandardError.ReadToEndAsync();
				var output = process.StandardOutput.ReadToEndAsync();
				foreach (string line in script)
					process.StandardInput.WriteLine(line);
				process.StandardInput.Close();
				if (!process.WaitForExit(120000))
				{
					process.Kill(true);
					throw new TimeoutException("the player did not end");
				}
				Output = output.Result;
				Log = error.Result;
			}
			return this;
		}

		/// <summary>The output of the last run split at the context lines, once the log shows no exception: piece k
		/// starts with screen k's contexts (1-based) and holds the objects of screen k + 1.</summary>
		public string[] Screens()
		{
			Assert.DoesNotContain("[Exception]", Log);
			return Output.Split("contexts:");
		}

		/// <summary>The text of a file in the save folder, or null.</summary>
		public string SavedFile(string relativePath)
		{
			string path = Path.Combine(SaveFolder, relativePath);
			return File.Exists(path) ? File.ReadAllText(path) : null;
		}
	}
}
