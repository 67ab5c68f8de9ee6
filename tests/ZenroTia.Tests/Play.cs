using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenroTia.Tests
{
    /// <summary>
    /// Plays the game through the start's own code: fresh save, scenes filled by Player.
    /// </summary>
    public static class Play
    {
        public static readonly List<string> exceptions = new List<string>();

        static Play()
        {
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (type == LogType.Exception)
                {
                    exceptions.Add(message);
                }
            };
        }

        /// <summary>
        /// Ends what a test before left running and starts from the given scene with no save.
        /// </summary>
        public static void Begin(params string[] args)
        {
            Application.Quit();
            Model.instance = null;
            SaveData.DeleteSaveData();
            exceptions.Clear();
            Player.Begin(args);
        }

        public static void Command(string line)
        {
            Player.Run(line);
            Assert.Empty(exceptions);
        }

        /// <summary>
        /// Runs frames until the condition holds, failing after the given seconds of game time.
        /// </summary>
        public static void Until(Func<bool> condition, float seconds = 20)
        {
            for (float t = 0; !condition(); t += Player.FrameTime)
            {
                Assert.True(t < seconds, "timed out");
                Application.RunFrame(Player.FrameTime);
                Assert.Empty(exceptions);
            }
        }
    }
}
