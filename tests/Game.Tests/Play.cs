using System;
using System.IO;
using System.Text;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One fresh game as the player runs it, with its own save folder and captured log.
    /// </summary>
    public sealed class Play : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        public readonly StringBuilder Log = new StringBuilder();

        /// <summary>
        /// promoHost: the promo server the game asks (PROMO_HOST), else a closed port on this machine.
        /// </summary>
        public Play(Action prefs = null, bool start = false, string promoHost = null)
        {
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("PROMO_HOST", promoHost ?? "http://127.0.0.1:1/Scr/");
            EngineHost.Output = line => Log.AppendLine(line);
            Host.Boot(Dir, prefs, start);
        }

        /// <summary>
        /// A game whose save holds the given stage.
        /// </summary>
        public static Play AtStage(int stage, Action prefs = null)
        {
            return new Play(() => { PlayerPrefs.SetInt("CurrentLevel", stage); prefs?.Invoke(); });
        }

        public Play Run(params string[] commands)
        {
            foreach (string command in commands)
                Host.Execute(command);
            return this;
        }

        /// <summary>
        /// Closes the dialogue an offer opened on leaving a scene, as a user does (a click on its
        /// blocker), and lets the switch go on.
        /// </summary>
        public Play CloseDialogue()
        {
            return Run("click Blocker", "wait 1");
        }

        /// <summary>
        /// Whether the log holds every line, each after the one before.
        /// </summary>
        public bool InOrder(params string[] lines)
        {
            string log = Log.ToString();
            int at = 0;
            foreach (string line in lines)
            {
                at = log.IndexOf(line, at);
                if (at < 0)
                    return false;
            }
            return true;
        }

        public string Scene => SceneManager.GetActiveScene().name;

        public void Dispose()
        {
            EngineHost.Output = Console.WriteLine;
            Directory.Delete(Dir, true);
        }
    }
}
