// The host: starts the server stand-in and points the game's hosts at it, loads the first scene, runs
// frames and reads the user's input from standard input, one command a line:
//   frames N | click PATH | send PATH METHOD [ARG] | type PATH TEXT | mouse X Y BUTTON | drag X1 Y1 X2 Y2 HOLD MOVE | tree | quit
// An argument names the scene to start on instead of the loader (e.g. MapEditorV2).
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var server = new GameServer.Server())
            {
                server.Start();
                Routes.RegisterAll(server);
                Host.PointSettingsAt(server);
                Scenes.RegisterAll();
                SceneManager.LoadScene(args.Length > 0 ? args[0] : Scenes.PreGame);
                PlayerLoop.RunFrame();

                string line;
                while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
                {
                    try { Host.Command(line); }
                    catch (Exception e) { Console.WriteLine("Error: " + e.Message); }
                }
                Application.Quit();
            }
            return 0;
        }
    }

    public static class Host
    {
        /// <summary>The game's server and asset host are this machine's server stand-in.</summary>
        public static void PointSettingsAt(GameServer.Server server)
        {
            HostMap.Map("assets.example", server.Authority);
            HostMap.Map("m.game.example", server.Authority);
            WebRequestPost.ServerUrl = server.BaseUrl;
        }

        public static void Command(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            // A closed window has no button to press, and a message reaches no inactive object.
            GameObject target = words[0] == "click" || words[0] == "send" ? Find(words[1]) : null;
            if (target != null && !target.activeInHierarchy)
            {
                Console.WriteLine(words[1] + " is inactive: the " + words[0] + " reaches nothing");
                return;
            }
            switch (words[0])
            {
                case "frames":
                    PlayerLoop.RunFrames(words.Length > 1 ? int.Parse(words[1]) : 1);
                    break;
                case "click":
                    Tap(target);
                    break;
                case "send":
                    target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
                    PlayerLoop.RunFrame();
                    break;
                case "type":
                    GameObject input = Find(words[1]);
                    string typed = string.Join(" ", words.Skip(2));
                    InputField field = input.GetComponent<InputField>();
                    if (field == null)
                        input.GetComponent<TMPro.TMP_InputField>().text = typed;
                    else
                    {
                        field.text = typed;
                        field.onEndEdit.Invoke(typed);
                    }
                    PlayerLoop.RunFrame();
                    break;
                case "mouse":
                    Input.SetMouse(new Vector3(float.Parse(words[1]), float.Parse(words[2])), true, int.Parse(words[3]));
                    PlayerLoop.RunFrame();
                    Input.SetMouse(Input.mousePosition, false, int.Parse(words[3]));
                    PlayerLoop.RunFrame();
                    break;
                case "drag":
                    // The left button pressed at X1 Y1 and held HOLD frames, the pointer moved to X2 Y2 over MOVE frames, released there.
                    float[] at = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(float.Parse).ToArray();
                    Input.SetMouse(new Vector3(at[0], at[1]), true);
                    PlayerLoop.RunFrames((int)at[4]);
                    for (int i = 1; i <= at[5]; i++)
                    {
                        Input.SetMouse(Vector3.Lerp(new Vector3(at[0], at[1]), new Vector3(at[2], at[3]), i / at[5]), true);
                        PlayerLoop.RunFrame();
                    }
                    Input.SetMouse(new Vector3(at[2], at[3]), false);
                    PlayerLoop.RunFrame();
                    break;
                case "tree":
                    Console.Write(Tree());
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
        }

        /// <summary>
        /// A tap on the object: a UI object gets the event system's press and click (its button's
        /// handlers run), an NGUI widget gets UICamera's press and click, a world object gets a finger
        /// put down and lifted at its screen position (a touch that also presses and releases the mouse), so the game's own input code picks it.
        /// </summary>
        public static void Tap(GameObject target)
        {
            if (target.GetComponent<RectTransform>() != null) EventSystem.Tap(target);
            else if (target.GetComponentInParent<UIWidget>() != null || target.GetComponentInParent<UIPanel>() != null) UICamera.Tap(target);
            else
            {
                Camera camera = Camera.main;
                Vector3 point = camera != null ? camera.WorldToScreenPoint(target.transform.position) : target.transform.position;
                // A finger on the screen, which also drives mouse button 0.
                Input.SetTouches(point);
                PlayerLoop.RunFrame();
                Input.SetTouches();
            }
            PlayerLoop.RunFrame();
        }

        /// <summary>
        /// The object at a path "Root/Child/...", active or not, in any open scene; a part "Name[i]"
        /// is the i-th (from 0) of the children of that name, such as a window's rows.
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject root in OpenScenes().SelectMany(s => s.GetRootGameObjects()))
            {
                if (root.name != parts[0]) continue;
                Transform t = root.transform;
                // A part "Name[N]" is the child N (from 0) of those of that name, e.g. one of a row's clones.
                foreach (string part in parts.Length > 1 ? parts[1].Split('/') : new string[0])
                {
                    int at = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
                    t = at < 0 ? t.Find(part) : t.Cast<Transform>().Where(c => c != null && c.name == part.Substring(0, at)).ElementAtOrDefault(int.Parse(part.Substring(at + 1, part.Length - at - 2)));
                    if (t == null) break;
                }
                if (t != null) return t.gameObject;
            }
            throw new ArgumentException("No object at " + path);
        }

        static Scene[] OpenScenes() { return PlayerLoop.OpenScenes(); }

        public static string Tree()
        {
            var sb = new StringBuilder();
            foreach (Scene scene in OpenScenes())
            {
                GameObject[] roots = scene.GetRootGameObjects();
                if (roots.Length == 0) continue;
                sb.AppendLine("Scene " + scene.name);
                foreach (GameObject root in roots) Write(sb, root.transform, 1);
            }
            return sb.ToString();
        }

        static void Write(StringBuilder sb, Transform t, int depth)
        {
            GameObject go = t.gameObject;
            var components = go.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name);
            sb.Append(' ', depth * 2).Append(go.name).Append(go.activeSelf ? "" : " (inactive)");
            if (components.Any()) sb.Append(" [").Append(string.Join(", ", components)).Append(']');
            // What the screen shows: the object's text (TextMesh Pro or an NGUI label; uGUI's Text keeps none).
            TMPro.TMP_Text tmp = go.GetComponent<TMPro.TMP_Text>();
            UILabel label = go.GetComponent<UILabel>();
            string text = tmp != null ? tmp.text : label != null ? label.text : null;
            if (!string.IsNullOrEmpty(text)) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
            sb.AppendLine();
            foreach (Transform child in t) Write(sb, child, depth + 1);
        }
    }
}
