using System;

namespace Player
{
    /// <summary>
    /// Starts the game as Unity would, then reads one command per line from standard input:
    /// wait SECONDS | call Type.Method [args] | tap PATH | look | quit.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataFolder = Environment.GetEnvironmentVariable("PLAYER_DATA") ?? "player-data";
            GameSession session = new GameSession(Console.Out);
            session.Start(dataFolder);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!session.Execute(line))
                {
                    break;
                }
            }
            return 0;
        }
    }
}
