using System;
using System.IO;

namespace BubbleHost
{
    /// <summary>
    /// Plays the game as the Unity player would: registers the scenes and prefabs, loads
    /// MainMenuScene, then runs frames and feeds the input commands read from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataPath = Path.Combine(Directory.GetCurrentDirectory(), ".run-data");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data")
                {
                    dataPath = Path.GetFullPath(args[i + 1]);
                }
            }

            Game.Start(dataPath);
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                Commands.Run(line);
            }
            Game.Stop();
            return 0;
        }
    }
}
