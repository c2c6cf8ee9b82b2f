using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// In-process tests share the game's static state (Random seed, records, current shop, balance assets).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the game the way the README's start command does and types commands into it.</summary>
    public static class PlayerRun
    {
        public static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The save the game wrote last in that data folder.</summary>
        public static JObject NewestSave(string dataFolder)
        {
            string file = new DirectoryInfo(dataFolder).GetFiles("fentetix*.json").OrderBy(f => f.LastWriteTimeUtc).ThenBy(f => f.Name).Last().FullName;
            return JObject.Parse(File.ReadAllText(file));
        }

        public static string Run(string dataFolder, params string[] commands)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            info.Environment["PLAYER_DATA"] = dataFolder;
            using (Process process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEndAsync();
                foreach (string command in commands)
                {
                    process.StandardInput.WriteLine(command);
                }
                process.StandardInput.Close();
                if (!process.WaitForExit(120000))
                {
                    process.Kill(true);
                    throw new TimeoutException("the game did not quit:\n" + output.Result);
                }
                string text = output.Result + error.Result;
                if (process.ExitCode != 0)
                {
                    throw new Exception("the game exited with " + process.ExitCode + ":\n" + text);
                }
                return text;
            }
        }
    }
}
