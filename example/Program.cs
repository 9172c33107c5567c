// The example program: it does Unity's part for the samples of src/. It builds the chosen sample's scenes
// (Scenes.cs), runs the player loop on the engine stand-in and turns typed commands into input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Example
{
    /// <summary>
    /// Boots the sample named by the single command-line argument through Scenes.Boot, then reads
    /// standard input line by line and hands each non-empty, trimmed line to Run as a command,
    /// until the player quits or input ends. Run picks a command by its first word, with guards
    /// that check the argument count and parse the numbers or names. Input commands are followed by
    /// one Player.RunFrame so that frame processes the input, while wait, screen, quit and rejected
    /// commands return without that extra frame. The Actions array is shared with Scenes, which
    /// builds the UI action map from it, so press and move accept only these names, matched without
    /// regard to case.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The Input System actions of the UI map (UserInputManager's asset).
        /// </summary>
        public static readonly string[] Actions =
        {
            "Navigate", "Submit", "Cancel", "Next", "Previous", "KeyGuide", "Export", "Mute", "ScrollWheel", "ScrollCloseUp"
        };

        public static int Main(string[] args)
        {
            // Anything but exactly one argument naming an entry of Scenes.Names prints the usage
            // and the list of scene names, then exits with code 2 before any player state is
            // created.
            if (args.Length != 1 || !Scenes.Names.Contains(args[0]))
            {
                Console.WriteLine("usage: dotnet run --project example -- <scene>");
                Console.WriteLine("scenes: " + string.Join(" ", Scenes.Names));
                return 2;
            }

            Scenes.Boot(args[0]);

            string line;
            // HasQuit is tested before reading, so a quit command ends the loop at once instead of
            // waiting for another line of input.
            while (!Player.HasQuit && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                // The command is echoed so the output shows which command produced the lines that
                // follow it.
                Console.WriteLine("> " + line);
                // Splitting with RemoveEmptyEntries turns runs of spaces into single separators,
                // and because the line is trimmed and non-empty, words always holds at least one
                // word for Run.
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }

            // The end of input quits as the player does (OnApplicationQuit, PlayerPrefs saved).
            if (!Player.HasQuit)
            {
                Player.Quit();
            }
            return 0;
        }

        private static void Run(string[] words)
        {
            // A trailing "pad" marks the input as coming from a gamepad. For example, "press
            // Submit pad" gives three words and pad true.
            var pad = words.Length > 1 && words[^1] == "pad";
            // Every word after the command is joined, so object names that contain spaces can be
            // targeted, e.g. "click Close Button" looks up "Close Button".
            var name = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                // The key is matched against the KeyCode names, ignoring case, before parsing, so
                // Enum.Parse gets only valid names and a bare number such as "5" is rejected.
                case "key" when words.Length == 2 && Enum.GetNames(typeof(KeyCode)).Contains(words[1], StringComparer.OrdinalIgnoreCase):
                    Player.KeyDown(Enum.Parse<KeyCode>(words[1], true));
                    break;
                case "press" when (words.Length == 2 || words.Length == 3 && pad) && Action(words[1]) != null:
                    Player.PressAction(Action(words[1]), pad);
                    break;
                // Example: "move Navigate 0 -1" sets the Navigate action to (0, -1). A fourth
                // argument is allowed only when it is "pad".
                case "move" when (words.Length == 4 || words.Length == 5 && pad) && Action(words[1]) != null &&
                                 Number(words[2], out var x) && Number(words[3], out var y):
                    Player.SetActionValue(Action(words[1]), new Vector2(x, y), pad);
                    break;
                case "mouse" when words.Length == 3 && Number(words[1], out var mouseX) && Number(words[2], out var mouseY):
                    Player.MoveMouse(new Vector2(mouseX, mouseY));
                    break;
                case "enter":
                case "exit":
                case "click":
                    // enter, exit and click share the lookup. An unknown name prints an error and
                    // returns before the frame runs.
                    var target = Player.Find(name);
                    if (target == null)
                    {
                        Console.WriteLine("error: no active object named '{0}'", name);
                        return;
                    }
                    if (words[0] == "enter")
                    {
                        Player.PointerEnter(target);
                    }
                    else if (words[0] == "exit")
                    {
                        Player.PointerExit(target);
                    }
                    else if (!Player.Click(target))
                    {
                        Console.WriteLine("error: the pointer can't click '{0}' (no raycast target, or a CanvasGroup blocks it)", name);
                    }
                    break;
                // wait advances the player by the given seconds and returns, so no extra frame
                // runs after it.
                case "wait" when words.Length == 2 && Number(words[1], out var seconds):
                    Player.RunFor(seconds);
                    return;
                case "screen" when words.Length == 1:
                    Console.WriteLine(Player.ScreenListing().TrimEnd());
                    return;
                case "quit" when words.Length == 1:
                    Player.Quit();
                    return;
                default:
                    Console.WriteLine("error: unknown command or bad arguments: '{0}'", string.Join(" ", words));
                    return;
            }
            // Reached only by key, press, move, mouse, enter, exit and click. One frame lets the
            // components react to the input just given.
            Player.RunFrame();
        }

        private static string Action(string name)
        {
            // Returns the spelling stored in Actions, not the user's spelling, or null when
            // nothing matches; the guards in Run depend on that null.
            return Actions.FirstOrDefault(action => string.Equals(action, name, StringComparison.OrdinalIgnoreCase));
        }

        private static bool Number(string text, out float value)
        {
            // The invariant culture makes "0.5" parse with a dot on any system locale.
            // NumberStyles.Float allows a sign, a decimal point and an exponent, but no thousands
            // separators.
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
