/*
 * Runs the game as a text console: Main starts a scene through Begin, then hands each input line
 * to Run until input ends or a line reads "quit". FillScene is hooked once to
 * SceneManager.sceneLoaded and gives each known scene its main component; for TestGame it also
 * reads tier, stage name and asset paths from sceneArguments. Every command in Run ends by running
 * one frame of FrameTime, so game time moves only as commands arrive. The pointer commands and
 * look see only objects that Pointables returns, and Find picks from that same list by name and
 * ordinal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace ZenroTia
{
    /// <summary>
    /// The Unity player's part: fills each scene as the Unity scene would, runs frames at 30 a
    /// second of game time, and turns typed commands into pointer events.
    /// </summary>
    public static class Player
    {
        /// <summary>
        /// One thirtieth of a second, about 0.0333; wait turns seconds into a frame count with it.
        /// </summary>
        public const float FrameTime = 1f / 30;
        /// <summary>
        /// The launch arguments after the scene name; only the TestGame case reads them, and it
        /// needs at least two.
        /// </summary>
        static string[] sceneArguments = new string[0];
        static bool listening;

        public static void Main(string[] args)
        {
            Begin(args);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Run(line);
            }
            Application.Quit();
        }

        /// <summary>
        /// Loads the scene named by the first argument (Loading by default) and runs its first frame.
        /// </summary>
        public static void Begin(params string[] args)
        {
            // listening stays true after the first Begin, so calling Begin again adds no second
            // handler, which would fill each scene twice.
            if (!listening)
            {
                // Hooked before the first LoadScene, so the scene that call loads is filled as
                // well.
                SceneManager.sceneLoaded += FillScene;
                listening = true;
            }
            // For example, "TestGame 3 S a/b" loads TestGame with sceneArguments ["3", "S",
            // "a/b"].
            sceneArguments = args.Skip(1).ToArray();
            SceneManager.LoadScene(args.Length > 0 ? args[0] : "Loading");
            // Runs one frame before any command is read.
            Application.RunFrame(FrameTime);
        }

        /// <summary>
        /// A scene name not listed below gets nothing added.
        /// </summary>
        static void FillScene(Scene scene, LoadSceneMode mode)
        {
            switch (scene.name)
            {
                case "Loading":
                    new GameObject("LoadingMain").AddComponent<LoadingMain>();
                    break;
                case "Home":
                    new GameObject("HomeMain").AddComponent<HomeMain>();
                    break;
                case "GameScene":
                    new GameObject("GameMain").AddComponent<GameMain>();
                    break;
                case "Ending":
                    new GameObject("EndingMain").AddComponent<EndingMain>();
                    break;
                case "TestGame":
                    var testGame = new GameObject("TestGameMain").AddComponent<TestGameMain>();
                    // A missing or non-numeric tier makes this throw, as does a missing stage name
                    // on the next line.
                    testGame.tier = int.Parse(sceneArguments[0]);
                    testGame.stageName = sceneArguments[1];
                    // Each remaining path is tried first as a BuffData, and a path that does not
                    // load as one is loaded as a SkillData instead.
                    foreach (var path in sceneArguments.Skip(2))
                    {
                        var buff = Resources.Load<BuffData>(path);
                        if (buff != null)
                        {
                            testGame.addBuffData.Add(buff);
                        }
                        else
                        {
                            testGame.addSkillData.Add(Resources.Load<SkillData>(path));
                        }
                    }
                    // Each apply flag is on only when its list received at least one item.
                    testGame.applyBuff = testGame.addBuffData.Count > 0;
                    testGame.applySkill = testGame.addSkillData.Count > 0;
                    break;
                case "TestUIStamina":
                    // The test component goes on the instantiated copy and is wired to that copy's
                    // own PlayerStaminaUI, not to the prefab's.
                    var staminaUI = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/PlayerStaminaUI"));
                    staminaUI.AddComponent<TestUIStamina>().playerStaminaUI = staminaUI.GetComponent<PlayerStaminaUI>();
                    break;
            }
        }

        /// <summary>
        /// Carries out one typed command, then runs a frame.
        /// </summary>
        public static void Run(string line)
        {
            // Empty entries are dropped, so repeated spaces don't shift the arguments, and a blank
            // line gives no words and only runs a frame.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                Application.RunFrame(FrameTime);
                return;
            }
            switch (words[0])
            {
                case "wait":
                    // Seconds are parsed with the invariant culture, so "0.5" works under any
                    // locale; "wait 1" gives round(1 / 0.0333) = 30 frames and "wait 0.01" gives
                    // round(0.3) = 0.
                    int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime);
                    // Starts at 1 because the RunFrame after the switch supplies the last frame:
                    // "wait 1" runs 29 here plus that one, and "wait 0.01" still runs one.
                    for (int i = 1; i < frames; i++)
                    {
                        Application.RunFrame(FrameTime);
                    }
                    break;
                case "look":
                    Look();
                    break;
                case "click":
                    Click(words[1]);
                    break;
                case "press":
                    // The form is "press NAME x z", with x and z read by At.
                    Pointer(words[1], At(words), ExecuteEvents.pointerDownHandler);
                    break;
                case "drag":
                    Pointer(words[1], At(words), ExecuteEvents.dragHandler);
                    break;
                case "release":
                    Pointer(words[1], At(words), ExecuteEvents.pointerUpHandler);
                    break;
                default:
                    // An unknown command still falls through to the frame below.
                    Console.WriteLine($"unknown command: {words[0]}");
                    break;
            }
            // Every command except a blank line gets exactly this one frame at the end.
            Application.RunFrame(FrameTime);
        }

        static Vector3 At(string[] words)
        {
            // The two numbers are a point on the ground plane with y fixed at 0; fewer than four
            // words makes this throw.
            return new Vector3(float.Parse(words[2], CultureInfo.InvariantCulture), 0, float.Parse(words[3], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The active objects that take pointer events, in the order of their making; none while
        /// no camera is on, since pointer events reach objects through the camera and its rays, which
        /// only meet objects with an enabled collider.
        /// </summary>
        public static List<GameObject> Pointables()
        {
            if (!UnityEngine.Object.FindObjectsOfType<Camera>().Any(c => c.isActiveAndEnabled))
            {
                return new List<GameObject>();
            }
            // An object qualifies through any behaviour on it that handles events, is Shown and
            // shares the object with an enabled collider; Distinct keeps an object with several
            // such behaviours to one entry.
            return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
                .Where(b => b is IEventSystemHandler && Shown(b) && b.GetComponents<Collider>().Any(c => c.enabled))
                .Select(b => b.gameObject).Distinct().ToList();
        }

        /// <summary>
        /// Active, enabled, and not scaled to nothing by itself or a parent.
        /// </summary>
        public static bool Shown(Behaviour behaviour)
        {
            // Walks from the behaviour's own transform up through every parent; a scale of zero at
            // any level hides it.
            for (var t = behaviour.transform; t != null; t = t.parent)
            {
                if (t.localScale == Vector3.zero)
                {
                    return false;
                }
            }
            return behaviour.isActiveAndEnabled;
        }

        static void Look()
        {
            // Buttons are listed first, in the same order Find counts them for NAME#N, then texts.
            foreach (var target in Pointables())
            {
                Console.WriteLine($"button {target.name} at {target.transform.position}");
            }
            foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMeshPro>())
            {
                // Texts that are hidden or empty are skipped.
                if (Shown(text) && text.text.Length > 0)
                {
                    Console.WriteLine($"text {text.name} at {text.transform.position}: {text.text}");
                }
            }
        }

        /// <summary>
        /// NAME, with or without "(Clone)"; NAME#2 is the second of that name in look's order.
        /// </summary>
        public static GameObject Find(string name)
        {
            // "Door#2" splits into ["Door", "2"] and gives index 1; without "#" the index is 0,
            // and text after "#" that is not a number makes int.Parse throw.
            var parts = name.Split('#');
            int index = parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0;
            // Also accepting NAME + "(Clone)" lets instantiated objects be named as their prefab
            // is.
            var matches = Pointables().Where(g => g.name == parts[0] || g.name == parts[0] + "(Clone)").ToList();
            // An index past the matches gives null, which Click and Pointer report instead of
            // sending events.
            return index < matches.Count ? matches[index] : null;
        }

        /// <summary>
        /// Pointer down, up and click on that object, at its own position.
        /// </summary>
        public static void Click(string name)
        {
            var target = Find(name);
            if (target == null)
            {
                Console.WriteLine($"no {name} to click");
                return;
            }
            // One event at the target's own position is reused for all three calls.
            var data = Event(target, target.transform.position);
            // Sent in the order of a real tap: down, then up, then click.
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// Sends a single event of the kind handler names, at a chosen point rather than the
        /// target's position.
        /// </summary>
        static void Pointer<T>(string name, Vector3 worldPosition, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
        {
            var target = Find(name);
            if (target == null)
            {
                Console.WriteLine($"no {name} to take it");
                return;
            }
            ExecuteEvents.Execute(target, Event(target, worldPosition), handler);
        }

        static PointerEventData Event(GameObject target, Vector3 worldPosition)
        {
            // The ground point maps directly to screen x and y with no camera projection: world
            // (4, 0, 7) becomes screen (4, 7).
            var screen = new Vector2(worldPosition.x, worldPosition.z);
            // The raycast result names the target directly, so handlers that read
            // pointerCurrentRaycast get the target and the world point.
            return new PointerEventData
            {
                position = screen,
                pressPosition = screen,
                pointerCurrentRaycast = new RaycastResult { gameObject = target, worldPosition = worldPosition },
            };
        }
    }
}
