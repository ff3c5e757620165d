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
            // The promo server is asked on this machine unless PROMO_HOST names another.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROMO_HOST")))
                Environment.SetEnvironmentVariable("PROMO_HOST", "http://127.0.0.1:8080/Scr/");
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
