using System;

namespace Player
{
    /// <summary>
    /// The start: boots the game and reads one command per line from standard input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Host.Boot();
            string line;
            while ((line = Console.ReadLine()) != null)
                if (!Host.Execute(line))
                    return;
            // End of input without quit: the intro plays on to the map.
            Host.Execute("wait 10");
        }
    }
}
