using System.IO;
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

        public static GameSession Session
        {
            get
            {
                if (session == null)
                {
                    session = new GameSession(TextWriter.Null);
                    session.Start(PlayerRun.NewDataFolder());
                }
                return session;
            }
        }

        /// <summary>Runs the started game's frames for that much game time.</summary>
        public static void Wait(float seconds)
        {
            _ = Session;
            Engine.Run(seconds);
        }
    }
}
