using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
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
        /// Ends what a test before left running and deletes the save.
        /// </summary>
        public static void Fresh()
        {
            Application.Quit();
            Model.instance = null;
            SaveData.DeleteSaveData();
            exceptions.Clear();
        }

        /// <summary>
        /// A new run of the program from the given scene, with the save as it is.
        /// </summary>
        public static void Begin(params string[] args)
        {
            Application.Quit();
            Model.instance = null;
            exceptions.Clear();
            Player.Begin(args);
        }

        /// <summary>
        /// The name that the start's commands take for that object: NAME or NAME#k.
        /// </summary>
        public static string NameOf(GameObject target)
        {
            var same = Player.Pointables().FindAll(g => g.name == target.name);
            int index = same.IndexOf(target);
            Assert.True(index >= 0, target.name + " takes no pointer events");
            return index == 0 ? target.name : target.name + "#" + (index + 1);
        }

        public static void Click(GameObject target) => Command("click " + NameOf(target));

        public static bool Shown(string name) => Player.Find(name) != null;

        public static UnitActor PlayerUnit => Model.instance.gameFunction.GetPlayerActor();

        public static List<UnitActor> Monsters()
        {
            return Object.FindObjectsOfType<UnitActor>().Where(u => u.unitType == UnitType.Monster && !u.IsDeath()).ToList();
        }

        /// <summary>
        /// Press and release on the click ground at that point, as a player aims and casts.
        /// </summary>
        public static void CastAt(Vector3 target)
        {
            var ground = Player.Pointables().First(g => g.name.StartsWith("ClickGround")).name;
            Command(FormattableString.Invariant($"press {ground} {target.x} {target.z}"));
            Command(FormattableString.Invariant($"release {ground} {target.x} {target.z}"));
        }

        /// <summary>
        /// Casts at the nearest living monster every half second until the stage clears.
        /// </summary>
        public static void ClearStage(float seconds = 120)
        {
            bool clearing = false;
            Model.instance.gameEvent.onStageClearing.AddListener(() => clearing = true);
            for (float t = 0; !clearing; t += 0.5f)
            {
                Assert.True(t < seconds, "the stage was not cleared");
                Command("wait 0.5");
                var player = PlayerUnit.transform.position;
                var monsters = Monsters().Where(m => m.gameObject.activeInHierarchy).ToList();
                if (monsters.Count > 0 && Player.Pointables().Any(g => g.name.StartsWith("ClickGround")))
                {
                    var target = monsters.OrderBy(m => (m.transform.position - player).magnitude).First().transform.position;
                    target.z = Math.Max(target.z, player.z + 1);
                    CastAt(target);
                }
            }
        }

        /// <summary>
        /// Waits for the reward crystals, picks the first and closes its report.
        /// </summary>
        public static IRewardData PickReward()
        {
            Command("wait 6");
            var crystal = Object.FindObjectsOfType<RewardCrystal>().First(c => c.rewardData != null);
            Click(crystal.selectClicker.gameObject);
            Until(() => Shown("ReportRewardUI"));
            Command("wait 1");
            Command("click ReportRewardUI");
            return crystal.rewardData;
        }

        /// <summary>
        /// The text shown on the active object of that name, or null.
        /// </summary>
        public static string Text(string name)
        {
            foreach (var text in Object.FindObjectsOfType<TMPro.TextMeshPro>())
            {
                if (Player.Shown(text) && text.name == name)
                {
                    return text.text;
                }
            }
            return null;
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
