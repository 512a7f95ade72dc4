// The host's commands (stands in for the Unity player and a person at the phone): loads "StartScene", then runs
// frames and feeds input as the command lines say; the README's "Start the game" lists the commands. A finger
// reaches only the buttons on the screen: those of the front panel (or of the guide while its mask shows) that
// are shown and interactable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Host
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Loads the first scene and runs the commands until "quit" or the end of the input, which quits too.</summary>
        public static void Run(TextReader commands)
        {
            SceneManager.LoadScene("StartScene");
            string line;
            while ((line = commands.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int space = line.IndexOf(' ');
                string command = space < 0 ? line : line.Substring(0, space);
                string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                try
                {
                    if (!Execute(command, rest)) return;
                }
                catch (Exception e)
                {
                    Console.WriteLine("[error] " + line + ": " + e.GetType().Name + ": " + e.Message);
                }
            }
            PlayerLoop.Broadcast("OnApplicationQuit");
        }

        /// <summary>Runs one command; false when the host should stop reading.</summary>
        private static bool Execute(string command, string rest)
        {
            switch (command)
            {
                case "frames":
                    Frames(rest.Length == 0 ? 1 : int.Parse(rest, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(rest);
                    break;
                case "type":
                    TypeText(rest);
                    break;
                case "key":
                    if (Enum.TryParse(rest, true, out KeyCode key) && !int.TryParse(rest, out int _)) Input.PressKey(key);
                    else Console.WriteLine("[error] unknown key: " + rest);
                    break;
                case "swipe":
                    Swipe(rest);
                    break;
                case "ads":
                    Ads(rest);
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "pause":
                    // The phone holds the app's sound while it is in the background.
                    foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>()) source.Pause();
                    PlayerLoop.Broadcast("OnApplicationPause", true);
                    break;
                case "resume":
                    PlayerLoop.Broadcast("OnApplicationPause", false);
                    break;
                case "quit":
                    PlayerLoop.Broadcast("OnApplicationQuit");
                    return false;
                default:
                    Console.WriteLine("[error] unknown command: " + command);
                    break;
            }
            return true;
        }

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Frames advance only when a "frames" command asks for them, one pass of this loop
                // each, unlike the Unity player, which keeps running frames on its own whether or
                // not there is input.
                PlayerLoop.RunFrame();
                Input.EndFrame();
            }
        }

        // ---------------------------------------------------------------- click / type

        /// <summary>"Type.member" or "Type[i].member": the i-th (from 0) object of that type active in the hierarchy.</summary>
        private static bool FindTarget(string spec, string verb, out Component target, out string member)
        {
            target = null;
            member = null;
            int dot = spec.LastIndexOf('.');
            if (dot <= 0)
            {
                Console.WriteLine("[" + verb + "] not found: " + spec + " (expected Type.member)");
                return false;
            }
            member = spec.Substring(dot + 1);
            string typeName = spec.Substring(0, dot);
            int index = 0;
            int bracket = typeName.IndexOf('[');
            if (bracket > 0)
            {
                index = int.Parse(typeName.Substring(bracket + 1).TrimEnd(']'), CultureInfo.InvariantCulture);
                typeName = typeName.Substring(0, bracket);
            }
            Type type = Prefabs.FindType(typeName);
            if (type == null || !typeof(Component).IsAssignableFrom(type))
            {
                Console.WriteLine("[" + verb + "] not found: " + spec + " (no component type " + typeName + ")");
                return false;
            }
            int seen = 0;
            foreach (UnityEngine.Object o in PlayerLoop.FindObjects(type))
            {
                if (seen++ == index)
                {
                    target = (Component)o;
                    return true;
                }
            }
            Console.WriteLine("[" + verb + "] not found: " + spec + " (no active " + typeName + (index > 0 ? " number " + index : "") + ")");
            return false;
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        private static bool IsNamed(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.Name == name) return true;
            }
            return false;
        }

        private static void Click(string rest)
        {
            string[] parts = rest.Split(new[] { ' ' }, 2);
            string spec = parts[0];
            string arg = parts.Length > 1 ? parts[1].Trim() : null;
            if (!FindTarget(spec, "click", out Component target, out string member)) return;
            // A finger reaches nothing while the UI's raycaster is off (panels turn it off while they open or close).
            UnityEngine.UI.GraphicRaycaster raycaster = UnityEngine.Object.FindObjectOfType<UnityEngine.UI.GraphicRaycaster>();
            if (raycaster != null && !raycaster.enabled)
            {
                Console.WriteLine("[click] ignored: " + spec + " (the UI takes no touch now)");
                return;
            }

            MethodInfo method = null;
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name != member) continue;
                int count = m.GetParameters().Length;
                if (count == (arg == null ? 0 : 1) || method == null && count <= 1) method = m;
            }
            if (method != null)
            {
                ParameterInfo[] ps = method.GetParameters();
                object[] args = new object[ps.Length];
                if (ps.Length == 1)
                {
                    if (arg == null && !ps[0].HasDefaultValue)
                    {
                        Console.WriteLine("[click] not found: " + spec + " (it needs an argument)");
                        return;
                    }
                    args[0] = arg == null ? ps[0].DefaultValue : ConvertArgument(arg, ps[0].ParameterType);
                }
                else if (ps.Length > 1)
                {
                    Console.WriteLine("[click] not found: " + spec + " (it takes " + ps.Length + " arguments)");
                    return;
                }
                // A method that buttons call is pressed through one of them: it must be shown and interactable.
                List<UnityEngine.UI.Button> wired = WiredButtons(target, member, arg);
                if (!CanTouch(target, spec, wired.Count > 0)) return;
                if (wired.Count > 0 && !wired.Exists(IsPressable))
                {
                    Console.WriteLine("[click] " + spec + " is hidden");
                    return;
                }
                Console.WriteLine("[click] " + spec + (arg != null ? " " + arg : ""));
                // Once the checks pass, the method is called directly through reflection, with no
                // pointer events; in Unity the EventSystem would instead raycast the touch point
                // against the UI's graphics and send pointer events to whatever it hits.
                Messages.Call(target, method, args);
                return;
            }

            FieldInfo field = FindField(target.GetType(), member);
            object value = field?.GetValue(target);
            Component control = FindControl(value);
            if (control == null)
            {
                Console.WriteLine("[click] not found: " + spec + " (no public method, Button or Toggle of that name)");
                return;
            }
            if (!CanTouch(control, spec, true)) return;
            if (!IsPressable(control))
            {
                Console.WriteLine("[click] " + spec + " is hidden");
                return;
            }
            Console.WriteLine("[click] " + spec);
            if (IsNamed(control.GetType(), "Toggle"))
            {
                PropertyInfo isOn = control.GetType().GetProperty("isOn");
                Invoke(() => isOn.SetValue(control, !(bool)isOn.GetValue(control)));
            }
            else
            {
                object onClick = control.GetType().GetProperty("onClick")?.GetValue(control) ?? FindField(control.GetType(), "onClick")?.GetValue(control);
                Invoke(() => onClick.GetType().GetMethod("Invoke", Type.EmptyTypes).Invoke(onClick, null));
            }
        }

        /// <summary>A control a finger can press: shown, and interactable when it is a Selectable.</summary>
        private static bool IsPressable(Component control)
        {
            return control.gameObject.activeInHierarchy && !(control is UnityEngine.UI.Selectable s && !s.interactable);
        }

        /// <summary>
        /// Whether a finger reaches the component, as the UI's raycaster lets it: it must be under the UI root, in the
        /// front-most open panel; the guide is above the panels, and while its mask shows only the guide's step buttons
        /// take touches. Prints why not.
        /// </summary>
        private static bool CanTouch(Component target, string spec, bool isButton, string verb = "click")
        {
            UIManager ui = UnityEngine.Object.FindObjectOfType<UIManager>();
            Transform view = target.transform;
            while (view != null && (ui == null || view.parent != ui.transform)) view = view.parent;
            if (view == null)
            {
                Console.WriteLine("[" + verb + "] " + spec + " is out of reach (not on the screen's UI)");
                return false;
            }
            GuidePanel guide = null;
            Transform front = null;
            foreach (Transform child in ui.transform)
            {
                if (guide == null) guide = child.GetComponent<GuidePanel>();
                if (child.gameObject.activeInHierarchy && child.GetComponent<BasePanel>() != null) front = child;
            }
            bool masked = guide != null && guide.gameObject.activeInHierarchy && guide.BgImage.activeInHierarchy;
            bool reached = guide != null && view == guide.transform ? isButton || !masked : !masked && view == front;
            if (reached) return true;
            Console.WriteLine("[" + verb + "] " + spec + " is out of reach (under " + (masked ? guide.name : front != null ? front.name : "nothing") + ")");
            return false;
        }

        /// <summary>The buttons, shown or not, whose onClick calls the method on this component (with this argument).</summary>
        private static List<UnityEngine.UI.Button> WiredButtons(Component target, string method, string arg)
        {
            List<UnityEngine.UI.Button> wired = new List<UnityEngine.UI.Button>();
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                UnityEngine.UI.Button button = go.GetComponent<UnityEngine.UI.Button>();
                if (button == null) continue;
                foreach (UnityEngine.Events.PersistentCall call in button.onClick.PersistentCalls)
                {
                    if (call.target == target && call.methodName == method && (arg == null || call.argument == null || Convert.ToString(call.argument, CultureInfo.InvariantCulture) == arg))
                    {
                        wired.Add(button);
                        break;
                    }
                }
            }
            return wired;
        }

        /// <summary>The Button or Toggle a field holds: the control itself, or the one on the object it refers to.</summary>
        private static Component FindControl(object value)
        {
            GameObject go = value as GameObject ?? (value as Component)?.gameObject;
            if (go == null) return null;
            if (value is Component c && (IsNamed(c.GetType(), "Button") || IsNamed(c.GetType(), "Toggle"))) return c;
            foreach (Component candidate in go.GetComponents<Component>())
            {
                if (IsNamed(candidate.GetType(), "Button") || IsNamed(candidate.GetType(), "Toggle")) return candidate;
            }
            return null;
        }

        /// <summary>Runs game code as a UI event would: what it throws is printed and the host goes on.</summary>
        private static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static object ConvertArgument(string arg, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, arg, true);
            if (type == typeof(string) || type == typeof(object)) return arg;
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        private static void TypeText(string rest)
        {
            string[] parts = rest.Split(new[] { ' ' }, 2);
            string text = parts.Length > 1 ? parts[1] : "";
            if (!FindTarget(parts[0], "type", out Component target, out string member)) return;
            FieldInfo field = FindField(target.GetType(), member);
            Component input = field?.GetValue(target) as Component;
            if (input == null || !(IsNamed(input.GetType(), "InputField") || IsNamed(input.GetType(), "TMP_InputField")))
            {
                Console.WriteLine("[type] not found: " + parts[0] + " (no InputField of that name)");
                return;
            }
            // A finger types only into a field it can reach, shown and interactable.
            if (!CanTouch(input, parts[0], true, "type")) return;
            if (!IsPressable(input))
            {
                Console.WriteLine("[type] " + parts[0] + " is hidden");
                return;
            }
            Console.WriteLine("[type] " + parts[0] + " " + text);
            // Setting the text raises onValueChanged (the field's own setter does, as in Unity); then editing ends.
            Type type = input.GetType();
            // The whole text is set in one step, so onValueChanged fires once for it, unlike a
            // Unity InputField, where each typed character changes the text and fires
            // onValueChanged again.
            Invoke(() => type.GetProperty("text").SetValue(input, text));
            object endEdit = type.GetProperty("onEndEdit")?.GetValue(input) ?? FindField(type, "onEndEdit")?.GetValue(input);
            MethodInfo invoke = endEdit?.GetType().GetMethod("Invoke", new[] { typeof(string) });
            if (invoke != null) Invoke(() => invoke.Invoke(endEdit, new object[] { text }));
        }

        // ---------------------------------------------------------------- ads

        /// <summary>How the person lets the next videos go: watched to the end, closed before the end, or no ad to show.</summary>
        private static void Ads(string how)
        {
            switch (how)
            {
                case "watch":
                    ADInterface.nextVideos = ADInterface.VideoOutcome.Watched;
                    break;
                case "close":
                    ADInterface.nextVideos = ADInterface.VideoOutcome.Closed;
                    break;
                case "none":
                    ADInterface.nextVideos = ADInterface.VideoOutcome.NoAd;
                    break;
                default:
                    Console.WriteLine("[error] ads watch|close|none, not: " + how);
                    return;
            }
            Console.WriteLine("[ads] " + how);
        }

        // ---------------------------------------------------------------- swipe

        /// <summary>A finger from the screen centre across 40% of the screen height, over 6 frames.</summary>
        private static void Swipe(string direction)
        {
            Vector2 d;
            switch (direction)
            {
                case "left": d = Vector2.left; break;
                case "right": d = Vector2.right; break;
                case "up": d = Vector2.up; break;
                case "down": d = Vector2.down; break;
                default:
                    Console.WriteLine("[error] unknown swipe direction: " + direction);
                    return;
            }
            Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
            float distance = Screen.height * 0.4f;
            for (int frame = 0; frame < 6; frame++)
            {
                TouchPhase phase = frame == 0 ? TouchPhase.Began : frame == 5 ? TouchPhase.Ended : TouchPhase.Moved;
                Input.SetFinger(phase, start + d * (distance * frame / 5f));
                Frames(1);
            }
        }

        // ---------------------------------------------------------------- screen

        private static string ViewKind(GameObject go, out string typeName)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    // GuidePanel and LoadingPanel are panels of their own kinds, not BasePanels.
                    if (t.Name == "BasePanel" || t.Name == "BasePage" || t.Name == "GuidePanel" || t.Name == "LoadingPanel")
                    {
                        typeName = c.GetType().Name;
                        return t.Name == "BasePage" ? "--" : "==";
                    }
                }
            }
            typeName = null;
            return null;
        }

        /// <summary>Each active panel (==) and page (--) in hierarchy order, with the texts of its active text components.</summary>
        private static void PrintScreen()
        {
            // First the looping audio that plays: the music a person hears, or none.
            List<string> playing = new List<string>();
            foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            {
                if (source.enabled && source.isPlaying && source.loop && source.volume > 0) playing.Add(source.clip.name);
            }
            Console.WriteLine("~ playing: " + (playing.Count == 0 ? "none" : string.Join(", ", playing)));
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                string kind = ViewKind(go, out string typeName);
                if (kind == null) continue;
                Console.WriteLine(kind + " " + typeName);
                PrintTexts(go.transform, "");
            }
        }

        private static void PrintTexts(Transform t, string path)
        {
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                if (c is Behaviour b && !b.enabled) continue;
                if (!IsNamed(c.GetType(), "Text") && !IsNamed(c.GetType(), "TMP_Text")) continue;
                PropertyInfo text = c.GetType().GetProperty("text");
                if (text == null) continue;
                string value = (text.GetValue(c) as string ?? "").Replace("\r", "").Replace("\n", "\\n");
                Console.WriteLine("  " + (path.Length == 0 ? "." : path) + ": " + value);
            }
            foreach (Transform child in t)
            {
                if (!child.gameObject.activeSelf || ViewKind(child.gameObject, out string _) != null) continue;
                PrintTexts(child, path.Length == 0 ? child.name : path + "/" + child.name);
            }
        }
    }
}
