// The start: starts the game-server stand-in, builds the scene, and runs the player loop at 60
// frames a second, taking the host's input from standard input, a command a line:
//   click <object name> | key <KeyCode> | touch <object name> | contact <object name> | type <object name>=<text> | frames <n> | quit
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityStandIn;
using zenvelin.sbr2;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Declared with using, so the server process is killed whenever Main returns,
            // including on quit and at the end of input.
            using var server = new GameServerProcess("alpha-event");
            // The host is reset and given its screen, devices and frame rate before Build, since
            // the scene reads the screen size while building.
            Host.Reset(Path.Combine(Path.GetTempPath(), "sbr2-example"));
            Host.SetScreen(1920, 1080, 96);
            Host.SetDevices(touchSupported: false, mousePresent: true);
            Host.SetFrameRate(60);
            var scene = ExampleScene.Build(server.Url);
            // Challenges is built inactive, so Show is called on it, and one frame runs before the
            // first texts are printed.
            scene.Challenges.Show(0);
            RunFrames(1);
            ShowChangedTexts();
            Console.WriteLine("Ready. Commands: click <name>, key <KeyCode>, touch <name>, contact <name>, type <name>=<text>, frames <n>, quit");

            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // The line is split into at most two parts, so object names keep their spaces:
                // "click Btn Menu" gives the command click and the argument Btn Menu.
                var parts = line.Trim().Split(' ', 2);
                var argument = parts.Length > 1 ? parts[1].Trim() : "";
                switch (parts[0])
                {
                    case "": break;
                    case "quit": return 0;
                    case "frames":
                        if (int.TryParse(argument, out var frames)) RunFrames(frames);
                        else Console.WriteLine("Not a number of frames: '" + argument + "'.");
                        break;
                    case "key":
                        // Case is ignored, and IsDefined rejects a number that parses but names no
                        // KeyCode. Two frames run after each key press.
                        if (Enum.TryParse<KeyCode>(argument, true, out var key) && Enum.IsDefined(key)) { Host.PressKey(key); RunFrames(2); }
                        else Console.WriteLine("No key named '" + argument + "'.");
                        break;
                    case "click":
                    case "touch":
                        var target = Find(argument);
                        if (target == null) { Console.WriteLine("No active object named '" + argument + "'."); break; }
                        // Both commands aim at the centre of the object found by name, and two
                        // frames run after each.
                        if (parts[0] == "click") Host.Click(Host.CenterOf(target)); else Host.Touch(Host.CenterOf(target));
                        RunFrames(2);
                        break;
                    case "contact":
                        var other = Find(argument);
                        if (other == null || other.GetComponent<Collider2D>() == null) { Console.WriteLine("No collider named '" + argument + "'."); break; }
                        // The bike receives OnTriggerEnter2D with the named object's collider, as
                        // if it had entered that trigger.
                        Host.SendMessage(scene.Bike.gameObject, "OnTriggerEnter2D", other.GetComponent<Collider2D>());
                        RunFrames(1);
                        break;
                    case "type":
                        var split = argument.IndexOf('=');
                        // The name must be non-empty and is cut at the first '=', so the text may
                        // itself hold '=': "type Feedback Input=a=b" sets the text to a=b. No
                        // frame runs after typing.
                        var fieldName = split > 0 ? argument.Substring(0, split).Trim() : argument;
                        var field = split > 0 ? Find(fieldName)?.GetComponent<TMPro.TMP_InputField>() : null;
                        if (field == null) { Console.WriteLine("No input field named '" + fieldName + "'."); break; }
                        field.text = argument.Substring(split + 1);
                        break;
                    default: Console.WriteLine("Unknown command: " + line); break;
                }
                ShowChangedTexts();
            }
            return 0;
        }

        /// <summary>
        /// Only active objects are searched, and the first with the name wins, so a name shared by
        /// many objects, such as Label or Icon, picks no particular one.
        /// </summary>
        static GameObject Find(string name) =>
            Utils.FindObjectsInAllLoadedScenes<Transform>(includeInactive: false).Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

        /// <summary>
        /// Holds the text of each label at the last printout. Each call replaces it whole, so a
        /// label that left the screen and returns is printed again.
        /// </summary>
        static Dictionary<TMPro.TextMeshProUGUI, string> shownTexts = new Dictionary<TMPro.TextMeshProUGUI, string>();

        /// <summary>
        /// The renderer's part: prints each text on screen that changed or came into view since
        /// the last command, but for the buttons' labels that only name their button (a label is
        /// printed under its button's name).
        /// </summary>
        static void ShowChangedTexts()
        {
            var shown = new Dictionary<TMPro.TextMeshProUGUI, string>();
            foreach (var tf in Utils.FindObjectsInAllLoadedScenes<TMPro.TextMeshProUGUI>(includeInactive: false))
            {
                shown[tf] = tf.text;
                var name = tf.name == "Label" ? tf.transform.parent.name : tf.name;
                if ((!shownTexts.TryGetValue(tf, out var last) || last != tf.text) && tf.text != "" && tf.text != name)
                    Console.WriteLine("[" + name + "] " + tf.text);
            }
            shownTexts = shown;
        }

        /// <summary>Runs frames paced at 60 a second.</summary>
        static void RunFrames(int count)
        {
            var clock = Stopwatch.StartNew();
            for (int i = 0; i < count && !Host.QuitRequested; i++)
            {
                Host.Frames(1);
                // The time for frame i+1 is measured from the loop's start, so sleeping absorbs
                // each frame's cost; in whole milliseconds the targets are 16, 33 and 50. After a
                // late frame, the following frames skip their sleep until the schedule is met
                // again.
                var wait = (i + 1) * 1000 / 60 - (int)clock.ElapsedMilliseconds;
                if (wait > 0) Thread.Sleep(wait);
            }
        }
    }
}
