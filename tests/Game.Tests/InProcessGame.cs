using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Player;
using UnityEngine.StandIn;

namespace Game.Tests
{
    /// <summary>
    /// The game started once in this process as `player/` starts it, for the jobs whose public call is a
    /// static that no tap reaches; the tests call the game's classes and run its frames.
    /// </summary>
    public static class InProcessGame
    {
        static GameSession session;
        static readonly StringWriter echoes = new StringWriter();

        public static GameSession Session
        {
            get
            {
                if (session == null)
                {
                    session = new GameSession(echoes);
                    session.Start(PlayerRun.NewDataFolder());
                }
                return session;
            }
        }

        /// <summary>
        /// Runs the action on a save of its own, then puts back this process's save and records, which the
        /// started game runs on, so that no test depends on the order of the others.
        /// </summary>
        public static T OnASaveOfItsOwn<T>(Func<T> action)
        {
            CoffeeRecord.ListRecords();
            FieldInfo instance = typeof(FentetixCoreEncryptPrefs).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            object save = instance.GetValue(null);
            Dictionary<string, double> records = RecordsController.GenerateSerializedLists(int.MaxValue);
            instance.SetValue(null, null);
            try
            {
                return action();
            }
            finally
            {
                instance.SetValue(null, save);
                RecordsController.Deserialize(records);
            }
        }

        public static void OnASaveOfItsOwn(Action action)
        {
            OnASaveOfItsOwn<object>(() => { action(); return null; });
        }

        /// <summary>Runs the started game's frames for that much game time.</summary>
        public static void Wait(float seconds)
        {
            _ = Session;
            Engine.Run(seconds);
        }

        /// <summary>Types the commands into the started game as the player does; returns their echoes and the game's prints.</summary>
        public static string Run(params string[] commands)
        {
            return Capture(() =>
            {
                foreach (string command in commands)
                {
                    Session.Execute(command);
                }
            });
        }

        /// <summary>Runs the action on the started game; returns the command echoes and what the game printed meanwhile.</summary>
        public static string Capture(Action action)
        {
            _ = Session;
            TextWriter console = Console.Out;
            StringWriter prints = new StringWriter();
            echoes.GetStringBuilder().Clear();
            Console.SetOut(prints);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return echoes + prints.ToString();
        }
    }
}
