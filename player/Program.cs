using System;

namespace GamePlayer
{
    /// <summary>
    /// The start: builds the scene named on the command line (the title by default), then runs one
    /// command a line from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Game.Boot(args.Length > 0 ? args[0] : "Title");
            var commands = new Commands();
            string line;
            while (!Game.Quit && (line = Console.ReadLine()) != null)
            {
                string output = commands.Run(line);
                if (!string.IsNullOrEmpty(output))
                {
                    Console.WriteLine(output);
                }
            }
            return 0;
        }
    }
}
