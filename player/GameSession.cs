/*
 * Drives the game without a screen. Start boots Engine with the game's assembly, loads the loading
 * scene and runs frames until the main scene is active. Execute then parses one text command at a
 * time into frame runs, reflective method calls on live components, button clicks or a text report
 * of the UI, and writes one reply per action to the shared output writer. Program calls Start once
 * and then Execute for each input line until it returns false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    /// <summary>
    /// Does what Unity does for the game and no more: boots the engine stand-in, loads the first
    /// scene, runs frames and turns typed commands into the player's taps.
    /// </summary>
    public class GameSession
    {
        public const string FirstScene = "LoadingScene";
        public const string MainScene = "MainScene";

        /// <summary>
        /// Each command's reply line goes here with a "&gt; " prefix; Look's report is written as
        /// it is.
        /// </summary>
        readonly TextWriter output;

        public GameSession(TextWriter output)
        {
            this.output = output;
        }

        public void Start(string dataFolder)
        {
            Engine.Boot(dataFolder, typeof(GameLogic).Assembly);
            UnityEngine.SceneManagement.SceneManager.LoadScene(FirstScene);
            Engine.Step();
            // The start is done when the loading scene has handed over to the main scene, as a
            // phone shows the loading screen until then.
            Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == MainScene, 120f);
        }

        /// <summary>Runs one command line; returns false once the game has quit.</summary>
        public bool Execute(string line)
        {
            // A null separator splits on any whitespace and drops empty pieces, so a blank line
            // does nothing and keeps the session going.
            string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return true;
            }
            // A missing argument, such as "wait" alone, throws IndexOutOfRangeException, and a bad
            // number throws FormatException; both are caught below, so one bad line never ends the
            // session.
            try
            {
                switch (parts[0])
                {
                    case "wait":
                        float seconds = float.Parse(parts[1], CultureInfo.InvariantCulture);
                        Engine.Run(seconds);
                        output.WriteLine("> waited " + seconds.ToString(CultureInfo.InvariantCulture) + " s");
                        break;
                    case "call":
                        // Every word after the target becomes a method argument, each converted by
                        // Convert to its parameter's type.
                        output.WriteLine("> " + Call(parts[1], parts.Skip(2).ToArray()));
                        // One frame runs after each call or tap before the next command is read.
                        Engine.Step();
                        break;
                    case "tap":
                        output.WriteLine("> " + Tap(parts[1]));
                        Engine.Step();
                        break;
                    case "look":
                        output.Write(Look());
                        break;
                    case "quit":
                        Application.Quit();
                        output.WriteLine("> quit");
                        return false;
                    default:
                        output.WriteLine("> unknown command: " + parts[0] + " (wait SECONDS | call Type[#N].Method [args] | tap PATH[#N] | look | quit)");
                        break;
                }
            }
            catch (Exception e)
            {
                // Reflection wraps an exception thrown inside the invoked method in
                // TargetInvocationException, so the inner one is printed to show the game's own
                // error.
                output.WriteLine("> error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
            }
            // Returning false whenever Engine reports a quit request stops Program's loop after
            // any command that led to one, not only after quit.
            return !Engine.QuitRequested;
        }

        /// <summary>Calls a public instance method on the live component of that type, as a button wired to it would.</summary>
        public string Call(string target, string[] args)
        {
            // The last dot splits off the method, so "Ns.Shop.Buy" gives type "Ns.Shop" and method
            // "Buy"; with no dot, Substring(0, -1) throws and Execute reports the error.
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot);
            string methodName = target.Substring(dot + 1);
            // Type#N taps the Nth live component of that type (0 = the first), e.g. the second city on the map.
            int index = 0;
            int hash = typeName.IndexOf('#');
            if (hash >= 0)
            {
                index = int.Parse(typeName.Substring(hash + 1), CultureInfo.InvariantCulture);
                typeName = typeName.Substring(0, hash);
            }
            Type type = Engine.FindType(typeName);
            if (type == null)
            {
                return "no type " + typeName;
            }
            // A tap reaches an instance member of a live component, never a static.
            MethodInfo method = typeof(Component).IsAssignableFrom(type) ? type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length) : null;
            // Among overloads the first one wins whose required parameter count is at most the
            // argument count and whose total count is at least it, so Buy(int, bool = false)
            // accepts one or two arguments.
            if (method == null)
            {
                return "no tappable method " + target + " taking " + args.Length + " argument(s)";
            }
            // The index counts in the order FindObjectsOfType returns; an index past the last
            // object gives null and the "no live" reply.
            object instance = UnityEngine.Object.FindObjectsOfType(type).Skip(index).FirstOrDefault();
            if (instance == null)
            {
                return "no live " + typeName;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                // Only optional parameters can be left without an argument, so the rest take their
                // declared defaults.
                values[i] = i < args.Length ? Convert(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
            }
            object result = method.Invoke(instance, values);
            // A null return value concatenates as an empty string, showing "called X = ".
            return "called " + target + (method.ReturnType == typeof(void) ? "" : " = " + result);
        }

        /// <summary>A pointer click on the active button at that path, as Unity's event system gives it; PATH#N picks the Nth.</summary>
        public string Tap(string target)
        {
            int index = 0;
            // Only the last '#' separates the index, so "Canvas/Row/Buy#2" picks the third button
            // with that path.
            int hash = target.LastIndexOf('#');
            if (hash >= 0)
            {
                index = int.Parse(target.Substring(hash + 1), CultureInfo.InvariantCulture);
                target = target.Substring(0, hash);
            }
            // Buttons match by their full path from the root, so buttons sharing a path differ
            // only by the index.
            UnityEngine.UI.Button button = ActiveButtons().Where(b => PathOf(b.transform) == target).Skip(index).FirstOrDefault();
            if (button == null)
            {
                return "no active button " + target;
            }
            button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
            return "tapped " + target;
        }

        static IEnumerable<UnityEngine.UI.Button> ActiveButtons()
        {
            // Look lists this same set, so every button path it prints can be tapped.
            return UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().Where(b => b.enabled);
        }

        static object Convert(string text, Type type)
        {
            if (type.IsEnum)
            {
                // Enum names match ignoring case, e.g. "HEAD" for a member named head.
                return Enum.Parse(type, text, true);
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                // An object parameter gets the first live object with exactly that name, or null
                // when none has it.
                return UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault(o => o.name == text);
            }
            // The invariant culture makes "1.5" parse as one and a half whatever the machine's
            // locale.
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Stands in for the renderer: the active screens, every active text with its tint, the sliders and the active buttons.</summary>
        public string Look()
        {
            StringBuilder sb = new StringBuilder();
            foreach (UIScreenManager.UIScreen screen in UnityEngine.Object.FindObjectsOfType<UIScreenManager.UIScreen>())
            {
                sb.AppendLine("screen: " + screen.name);
            }
            foreach (Component text in UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>().Cast<Component>()
                .Concat(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>()))
            {
                // TMP_Text and UI.Text share no text property, so each kind is read through its
                // own type.
                string value = text is TMPro.TMP_Text tmp ? tmp.text : ((UnityEngine.UI.Text)text).text;
                if (((Behaviour)text).enabled && !string.IsNullOrEmpty(value))
                {
                    sb.AppendLine(PathOf(text.transform) + ": " + value);
                    Color colour = ((UnityEngine.UI.Graphic)text).color;
                    // Equals compares all four channels exactly, so white text with lowered alpha
                    // still gets a tint line.
                    if (!colour.Equals(Color.white))
                    {
                        sb.AppendLine("tint: " + PathOf(text.transform) + " " + colour);
                    }
                }
            }
            foreach (UnityEngine.UI.Slider slider in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Slider>())
            {
                sb.AppendLine("slider: " + PathOf(slider.transform) + " = " + slider.value.ToString(CultureInfo.InvariantCulture));
            }
            foreach (UnityEngine.UI.Button button in ActiveButtons())
            {
                sb.AppendLine("button: " + PathOf(button.transform));
            }
            return sb.ToString();
        }

        static string PathOf(Transform t)
        {
            // Builds the path from the root down, e.g. "Canvas/Shop/BuyButton", the form tap
            // expects.
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
