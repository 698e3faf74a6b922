// Stand-in for the Unity player on a device: runs frames on game time and takes the player's commands from standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods of the game, then frames and commands until quit.</summary>
        public static void Run(Assembly game)
        {
            Console.OutputEncoding = Encoding.UTF8;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Every static method marked with the attribute is invoked in the order reflection
            // lists the types, and the RuntimeInitializeLoadType argument is ignored, whereas
            // Unity runs these methods phase by phase according to their load type
            // (BeforeSceneLoad ahead of AfterSceneLoad, for example).
            foreach (var m in game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null))
                Engine.Guard(() => m.Invoke(null, null));
            Engine.Frame();
            string line;
            while ((line = Prompt()) != null) Execute(line.Trim());
            Quit();
        }

        static string Prompt()
        {
            if (!Console.IsInputRedirected) Console.Write("> ");
            return Console.ReadLine();
        }

        public static void Quit()
        {
            Console.Out.Flush();
            Environment.Exit(0);
        }

        static void Execute(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return;
            switch (parts[0])
            {
                case "wait":
                    int frames = (int)Math.Round(float.Parse(parts[1], CultureInfo.InvariantCulture) / Time.FrameSeconds);
                    for (int i = 0; i < frames; i++) Engine.Frame();
                    return;
                case "show": Show(); break;
                case "tap": Engine.Guard(() => Tap(line.Substring(4).Trim())); break;
                case "type": Engine.Guard(() => Type(parts[1], parts.Length > 2 ? parts[2] : "")); break;
                case "key" when parts.Length > 1 && parts[1] == "escape": Input.Press(KeyCode.Escape); break;
                case "pause": Engine.Broadcast("OnApplicationPause", true); break;
                case "resume": Engine.Broadcast("OnApplicationPause", false); break;
                case "quit": Quit(); break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
            Engine.Frame();
        }

        static GameObject[] UIRoots() => Engine.roots.Where(g => g.GetComponent<Canvas>() != null && g.activeInHierarchy).ToArray();

        static Transform Find(string path) => UIRoots().Select(r => r.transform.Find(path)).FirstOrDefault(t => t != null);

        static void Tap(string path)
        {
            var t = Find(path);
            var button = t != null && t.gameObject.activeInHierarchy ? t.GetComponent<Button>() : null;
            var toggle = t != null && t.gameObject.activeInHierarchy ? t.GetComponent<Toggle>() : null;
            // The tap reaches the button by its path and invokes onClick directly, with no pointer
            // event or raycast, so a control covered by another panel can still be tapped here,
            // unlike in Unity. Only the control's own interactable and enabled flags are checked,
            // while Unity also refuses a click when a parent CanvasGroup has interactable turned
            // off.
            if (button != null && button.interactable && button.enabled) button.onClick.Invoke();
            else if (toggle != null && toggle.interactable && toggle.enabled) toggle.Tap();
            else Console.WriteLine("cannot tap " + path);
        }

        static void Type(string path, string text)
        {
            var t = Find(path);
            var input = t != null && t.gameObject.activeInHierarchy ? t.GetComponent<InputField>() : null;
            if (input == null || !input.interactable)
            {
                Console.WriteLine("cannot type into " + path);
                return;
            }
            input.text = text;
            input.onEndEdit.Invoke(input.text);
        }

        static readonly Regex RichText = new Regex("</?(color|size|b|i)(=[^>]*)?>");

        /// <summary>Each active panel under the UI root, topmost last, with what a player can read and tap.</summary>
        static void Show()
        {
            var screen = new StringBuilder();
            foreach (var root in UIRoots())
                foreach (var panel in root.transform.children.Where(c => c.gameObject.activeSelf))
                {
                    screen.AppendLine("== " + panel.name);
                    Walk(panel, root.transform, screen);
                }
            screen.AppendLine("==");
            Console.Write(screen.ToString());
        }

        static void Walk(Transform t, Transform root, StringBuilder screen)
        {
            var grid = t.GetComponent<GridLayoutGroup>();
            if (grid != null && grid.constraintCount > 0)
            {
                Grid(t, grid.constraintCount, root, screen);
                return;
            }
            Describe(t, root, screen);
            foreach (var c in t.children.ToList())
                if (c.gameObject.activeSelf) Walk(c, root, screen);
        }

        static string PathOf(Transform t, Transform root)
        {
            var path = t.name;
            for (var p = t.parent; p != root; p = p.parent) path = p.name + "/" + path;
            return path;
        }

        /// <summary>A grid prints a row a line: each cell as [text:sprite] when it shows or takes something, else a dot.</summary>
        static void Grid(Transform t, int columns, Transform root, StringBuilder screen)
        {
            var cells = t.children.Where(c => c.gameObject.activeSelf).ToList();
            for (int row = 0; row * columns < cells.Count; row++)
            {
                var line = cells.Skip(row * columns).Take(columns).Select(c =>
                {
                    var text = c.GetComponentInChildren<Text>()?.text ?? "";
                    var button = c.GetComponent<Button>();
                    if (text.Length == 0 && (button == null || !button.interactable)) return ".";
                    return $"[{(text.Length > 0 ? text : " ")}:{c.GetComponent<Image>()?.sprite?.name}]";
                });
                screen.AppendLine($"{PathOf(cells[row * columns], root)}..: {string.Join(" ", line)}");
            }
        }

        static void Describe(Transform t, Transform root, StringBuilder screen)
        {
            var path = PathOf(t, root);
            var marks = new StringBuilder();
            var button = t.GetComponent<Button>();
            if (button != null) marks.Append(button.interactable ? " [button]" : " [button, cannot tap]");
            var toggle = t.GetComponent<Toggle>();
            if (toggle != null) marks.Append($" [toggle {(toggle.isOn ? "on" : "off")}{(toggle.interactable ? "" : ", cannot tap")}]");
            var input = t.GetComponent<InputField>();
            if (input != null) marks.Append($" [input \"{input.text}\"]");
            var image = t.GetComponent<Image>();
            if (image != null && (image.sprite != null || image.fillAmount < 1 || image.color != Color.white))
                marks.Append(" [image" + (image.sprite != null ? " " + image.sprite.name : "")
                             + (image.fillAmount < 1 ? $" {image.fillAmount * 100:F0}%" : "")
                             + (image.color != Color.white ? " " + image.color : "") + "]");
            var text = t.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0) marks.Append(": " + RichText.Replace(text.text, "").Replace("\n", " / "));
            if (marks.Length > 0) screen.AppendLine(path + marks);
        }
    }
}
