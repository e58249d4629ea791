using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Kitchen;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace KitchenHost
{
    /// <summary>
    /// Does Unity's part: builds the project context (Zenject container and ProjectInstaller), loads
    /// the scenes' root objects, runs the player loop, and takes the touch screen's commands.
    /// </summary>
    public class GameHost
    {
        /// <summary>Game time run after the start, after a click and at the end of input.</summary>
        public const float StartSeconds = 10f;
        public const float ClickSeconds = 1f;

        private readonly TextWriter _out;

        public DiContainer container { get; private set; }

        public GameHost(string dataPath, TextWriter output = null)
        {
            _out = output ?? Console.Out;
            PlayerLoop.reset();
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            SceneManager.sceneBuilder = buildScene;
        }

        /// <summary>Builds the project context and loads the app scene, then runs the start.</summary>
        public void start()
        {
            container = new DiContainer();
            var context = new GameObject("ProjectContext");
            Object.DontDestroyOnLoad(context);
            var installer = context.AddComponent<ProjectInstaller>();
            container.Inject(installer);
            installer.InstallBindings();
            container.ResolveRoots();
            SceneManager.LoadScene(Scenes.app);
            PlayerLoop.runFor(StartSeconds);
        }

        private void buildScene(string scene)
        {
            var camera = new GameObject("Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            switch (scene)
            {
                case Scenes.app:
                    addSceneObject("AppConfigurator", go =>
                    {
                        go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("app/background");
                        go.AddComponent<AppConfigurator>();
                    });
                    break;
                case Scenes.menu:
                    addSceneObject("MenuConfigurator", go => configure(go.AddComponent<MenuConfigurator>(), "Kitchen.MainMenuWindow"));
                    break;
                case Scenes.game:
                    addSceneObject("MenuConfigurator", go => configure(go.AddComponent<MenuConfigurator>(), "Kitchen.MainGameWindow"));
                    break;
            }
        }

        /// <summary>The scene's main window replaces the windows of the scene before.</summary>
        private static void configure(MenuConfigurator configurator, string mainWindowType)
        {
            configurator.mainWindowType = mainWindowType;
            configurator.closeAllWindows = true;
        }

        /// <summary>A scene's root object, injected before it wakes, as Zenject does with scene objects.</summary>
        private void addSceneObject(string name, Action<GameObject> build)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            build(go);
            container.InjectGameObject(go);
            go.SetActive(true);
        }

        // the touch screen ---------------------------------------------------------------

        /// <summary>Runs one command line: click NAME, wait SECONDS or screen.</summary>
        public void command(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                return;
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "click":
                    if (!click(arg))
                        _out.WriteLine("click: no active object named " + arg);
                    PlayerLoop.runFor(ClickSeconds);
                    break;
                case "wait":
                    PlayerLoop.runFor(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    _out.Write(screen());
                    break;
                default:
                    _out.WriteLine("unknown command: " + line);
                    break;
            }
        }

        /// <summary>
        /// Presses the active object of that name (or whose path ends so): its pointer handlers
        /// (a Button's or Toggle's among them). Of several, the last in the hierarchy, which is drawn
        /// on top, is pressed.
        /// </summary>
        public bool click(string name)
        {
            GameObject target = activeObjects().LastOrDefault(go => go.name == name || path(go).EndsWith("/" + name));
            if (target == null)
                return false;
            var data = new PointerEventData(EventSystem.current);
            foreach (var h in target.GetComponents<IPointerDownHandler>())
                h.OnPointerDown(data);
            foreach (var h in target.GetComponents<IPointerUpHandler>())
                h.OnPointerUp(data);
            foreach (var h in target.GetComponents<IPointerClickHandler>())
                h.OnPointerClick(data);
            return true;
        }

        public static IEnumerable<GameObject> activeObjects()
        {
            foreach (GameObject root in GameObject.sceneRoots())
                foreach (GameObject go in walk(root))
                    yield return go;
        }

        private static IEnumerable<GameObject> walk(GameObject go)
        {
            if (!go.activeInHierarchy)
                yield break;
            yield return go;
            foreach (Transform child in go.transform)
                foreach (GameObject g in walk(child.gameObject))
                    yield return g;
        }

        private static string path(GameObject go)
        {
            return go.transform.parent == null ? "/" + go.name : path(go.transform.parent.gameObject) + "/" + go.name;
        }

        /// <summary>The screenshot: the active hierarchy with its texts.</summary>
        public static string screen()
        {
            var sb = new StringBuilder();
            foreach (GameObject root in GameObject.sceneRoots())
                print(sb, root, 0);
            return sb.ToString();
        }

        private static void print(StringBuilder sb, GameObject go, int depth)
        {
            if (!go.activeInHierarchy)
                return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text t when t.enabled && !string.IsNullOrEmpty(t.text):
                        sb.Append(" \"").Append(t.text.Replace("\n", "\\n")).Append('"');
                        break;
                    case InputField f:
                        sb.Append(" [input \"").Append(f.text).Append("\"]");
                        break;
                    case Toggle tg:
                        sb.Append(tg.isOn ? " [on]" : " [off]");
                        break;
                    case Button b:
                        sb.Append(b.interactable ? " [button]" : " [button disabled]");
                        break;
                }
            }
            sb.Append('\n');
            foreach (Transform child in go.transform)
                print(sb, child.gameObject, depth + 1);
        }
    }
}
