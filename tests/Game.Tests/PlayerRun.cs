using System;
using System.Collections.Generic;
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
            return JObject.Parse(File.ReadAllText(NewestSaveFile(dataFolder)));
        }

        static string NewestSaveFile(string dataFolder)
        {
            return new DirectoryInfo(dataFolder).GetFiles("fentetix*.json").OrderBy(f => f.LastWriteTimeUtc).ThenBy(f => f.Name).Last().FullName;
        }

        /// <summary>
        /// A later point of play: a new data folder whose first start's save is changed through the game's
        /// own classes and hashed again with its own code, for the next start to load.
        /// </summary>
        public static string NewDataFolderWithSave(Action<SaveData> change)
        {
            string dataFolder = NewDataFolder();
            // A wait for a moon tick between this start and the next would move the changed save's moon on by
            // the time waited: a tick due before the next start has played five minutes is waited for now.
            KeepClearOfMoonTick(dataFolder, new[] { "wait 300" });
            playedSeconds.Remove(dataFolder);
            Run(dataFolder, "wait 15", "quit");
            InProcessGame.OnASaveOfItsOwn(() =>
            {
                SaveData save = LoadSave(dataFolder);
                change(save);
                File.WriteAllText(NewestSaveFile(dataFolder), save.PrepareSaveData());
            });
            return dataFolder;
        }

        /// <summary>The newest save in that data folder, loaded through the game's own classes, for its obscured values.</summary>
        public static SaveData LoadNewestSave(string dataFolder)
        {
            return InProcessGame.OnASaveOfItsOwn(() => LoadSave(dataFolder));
        }

        static SaveData LoadSave(string dataFolder)
        {
            SaveData.LoadData(File.ReadAllText(NewestSaveFile(dataFolder)));
            return SaveData.Instance;
        }

        // Game seconds already played in each data folder; the moon there runs that far ahead of the clock.
        static readonly Dictionary<string, int> playedSeconds = new Dictionary<string, int>();

        /// <summary>
        /// A new save starts the moon at the clock's time, and a moon tick every interval of it grants a
        /// token and refreshes the crazes. A run that would meet a tick waits until the tick has passed.
        /// </summary>
        static void KeepClearOfMoonTick(string dataFolder, string[] commands)
        {
            playedSeconds.TryGetValue(dataFolder, out int ahead);
            int length = 60 + commands.Where(c => c.StartsWith("wait ")).Sum(c => (int)Math.Ceiling(double.Parse(c.Substring(5), System.Globalization.CultureInfo.InvariantCulture)));
            playedSeconds[dataFolder] = ahead + length;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            long untilTick = MoonManager.MoonIntervalSize - now % MoonManager.MoonIntervalSize;
            if (untilTick <= ahead + length)
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(untilTick + 1));
            }
        }

        public static string Run(string dataFolder, params string[] commands)
        {
            KeepClearOfMoonTick(dataFolder, commands);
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
