using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Starts the game: loads the scene, runs the player loop, and reads the player's touches as
    /// typed commands, one a line. The screen is printed after each command.
    /// </summary>
    public static class Program
    {
        private const string Help = "commands: tap | click NAME | wait SECONDS | key KEYCODE | pause | resume | sr MEMBER [VALUE] | screen | quit";

        public static void Main()
        {
            Player.LoadScene(Scene.Build);
            Player.Run(0.5f);
            Console.WriteLine(Help);
            PrintScreen();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                if (words[0] == "quit")
                {
                    break;
                }
                if (Command(words))
                {
                    PrintScreen();
                }
            }
            Player.Broadcast("OnApplicationQuit");
        }

        private static void PrintScreen()
        {
            Console.WriteLine(Player.ScreenText());
            Console.WriteLine();
        }

        /// <summary>Runs one command; false when it is not understood.</summary>
        public static bool Command(string[] words)
        {
            string arg = words.Length > 1 ? words[1] : null;
            switch (words[0])
            {
                case "tap":
                    Touch("Backdrop");
                    return true;
                case "click" when arg != null:
                    Touch(arg);
                    return true;
                case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    Player.Run(seconds);
                    return true;
                case "key" when Enum.TryParse(arg, out KeyCode key):
                    Input.Press(key);
                    Player.Frame();
                    return true;
                case "pause":
                    Player.Broadcast("OnApplicationFocus", false);
                    Player.Broadcast("OnApplicationPause", true);
                    return true;
                case "resume":
                    Player.Broadcast("OnApplicationPause", false);
                    Player.Broadcast("OnApplicationFocus", true);
                    Player.Frame();
                    return true;
                case "sr" when arg != null:
                    DebugPanel(arg, words.Length > 2 ? words[2] : null);
                    Player.Frame();
                    return true;
                case "screen":
                    return true;
            }
            Console.WriteLine("Unknown command: " + string.Join(" ", words) + ". " + Help);
            return false;
        }

        private static void Touch(string name)
        {
            if (!Player.Click(name, out bool reacted))
            {
                Console.WriteLine("No shown button named " + name);
            }
            else if (!reacted)
            {
                Console.WriteLine(name + " is not interactable");
            }
            Player.Frame();
        }

        /// <summary>The debug panel's part: a method of SROptions.Current, or a property to set or read.</summary>
        private static void DebugPanel(string member, string value)
        {
            if (!SRDebug.IsInitialized)
            {
                Console.WriteLine("The debug panel is not initialized");
                return;
            }
            object options = SROptions.Current;
            try
            {
                PropertyInfo property = typeof(SROptions).GetProperty(member);
                MethodInfo method = typeof(SROptions).GetMethod(member, Type.EmptyTypes);
                if (property != null)
                {
                    if (value != null)
                    {
                        property.SetValue(options, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
                    }
                    Console.WriteLine(member + " = " + property.GetValue(options));
                }
                else if (method != null)
                {
                    method.Invoke(options, null);
                }
                else
                {
                    Console.WriteLine("The debug panel has no " + member);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }
    }
}
