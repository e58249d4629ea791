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
    public partial class GameHost
    {
        /// <summary>Game time run after the start, after a click and at the end of input.</summary>
        public const float StartSeconds = 10f;
        public const float ClickSeconds = 1f;

        private readonly TextWriter _out;
        private readonly bool _serverReachable;

        public DiContainer container { get; private set; }

        /// <param name="serverReachable">false: the game server's stand-in does not answer, as when offline.</param>
        public GameHost(string dataPath, TextWriter output = null, bool serverReachable = true)
        {
            _out = output ?? Console.Out;
            _serverReachable = serverReachable;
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
            // The game server's stand-in on this machine; the flash vars' server URLs point at it.
            var server = GameServer.StandInServer.start(Application.persistentDataPath);
            if (!_serverReachable)
                GameServer.StandInServer.stop();
            container.Resolve<FlashVars>().updateHost(server.url);
            // The context's own objects: the SDK controllers the game reaches by their static
            // instances (set in their Start), injected before the scene and kept across scenes.
            var sdks = new GameObject("SdkControllers");
            sdks.SetActive(false);
            sdks.transform.SetParent(context.transform);
            sdks.AddComponent<advertising.MonetizedAdsController>();
            sdks.AddComponent<analytics.DevToDevController>();
            sdks.AddComponent<analytics.AppsFlyerController>();
            container.InjectGameObject(sdks);
            sdks.SetActive(true);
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
                    // The bound parts of the windows' prefabs, which outlive the scenes.
                    windowBindings();
                    addSceneObject("AppConfigurator", go =>
                    {
                        go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("app/background");
                        go.AddComponent<AppConfigurator>();
                    });
                    break;
                case Scenes.menu:
                    addSceneObject("MenuConfigurator", go => configure(go.AddComponent<MenuConfigurator>(), "Kitchen.MainMenuWindow"));
                    developerButton();
                    // The buy-again offer's timer, which the up panel and the bank reach by its static instance.
                    addScenePrefab(typeof(TOfferBuyAgain));
                    // The chest icon of the map, which MUser and TLocation reach by its static instance.
                    addScenePrefab(typeof(TChestIcon));
                    langFlags();
                    bonusDoor();
                    viralItems();
                    firstOfferItems();
                    floorParts();
                    chestItems();
                    lotteryCells();
                    mapChefs();
                    break;
                case Scenes.game:
                    addSceneObject("MenuConfigurator", go => configure(go.AddComponent<MenuConfigurator>(), "Kitchen.MainGameWindow"));
                    developerButton();
                    chefAnimators();
                    break;
            }
        }

        /// <summary>The developer button (the activator's objectToActivate, its press wired to showDevConsolePopup) and its activator.</summary>
        private void developerButton()
        {
            addSceneObject("DeveloperButtonActivator", go =>
            {
                var activator = go.AddComponent<DeveloperButtonActivator>();
                activator.objectToActivate = new GameObject("devButton");
                activator.objectToActivate.transform.SetParent(go.transform, false);
                activator.objectToActivate.AddComponent<Button>().onClick.AddListener(activator.showDevConsolePopup);
            });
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

        /// <summary>A scene's root object built as its class's prefab (its serialized parts placeholders), injected before it wakes.</summary>
        private void addScenePrefab(Type type)
        {
            GameObject prefab = Resources.BuildPrefab(type, type.Name);
            prefab.SetActive(false);
            GameObject go = Object.Instantiate(prefab);
            go.name = type.Name;
            container.InjectGameObject(go);
            go.SetActive(true);
        }

        // the touch screen ---------------------------------------------------------------

        /// <summary>Runs one command line: click NAME, tap X Y, type NAME TEXT, wait SECONDS or screen.</summary>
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
                case "type":
                    bool pressed = true;
                    try
                    {
                        pressed = verb == "click" ? click(arg) : type(arg);
                    }
                    catch (Exception e)
                    {
                        // As in Unity, a handler's exception is logged and the game goes on.
                        Debug.LogException(e is System.Reflection.TargetInvocationException ? e.InnerException : e);
                    }
                    if (!pressed)
                        _out.WriteLine(verb + ": no active object named " + arg);
                    PlayerLoop.runFor(ClickSeconds);
                    break;
                case "tap":
                    float[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(a => float.Parse(a, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    Input.mousePosition = new Vector3(xy[0], xy[1], 0f);
                    Input.touchBegan = true;
                    PlayerLoop.frame();
                    Input.touchBegan = false;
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
            GameObject target = find(name);
            if (target == null)
                return pressWired(name);
            var data = new PointerEventData(EventSystem.current);
            foreach (var h in target.GetComponents<IPointerDownHandler>())
                h.OnPointerDown(data);
            foreach (var h in target.GetComponents<IPointerUpHandler>())
                h.OnPointerUp(data);
            foreach (var h in target.GetComponents<IPointerClickHandler>())
                h.OnPointerClick(data);
            return true;
        }

        /// <summary>NAME TEXT: types into the active InputField of that name (Unity's keyboard); TEXT becomes its text.</summary>
        public bool type(string arg)
        {
            int space = arg.IndexOf(' ');
            InputField field = find(space < 0 ? arg : arg.Substring(0, space))?.GetComponents<InputField>().FirstOrDefault();
            if (field == null)
                return false;
            field.text = space < 0 ? "" : arg.Substring(space + 1);
            return true;
        }

        /// <summary>The active object of that name, the last of several; NAME#i: the i-th of them, from 0.</summary>
        private static GameObject find(string name)
        {
            var m = System.Text.RegularExpressions.Regex.Match(name, @"^(.+)#(\d+)$");
            string n = m.Success ? m.Groups[1].Value : name;
            var found = activeObjects().Where(go => go.name == n || path(go).EndsWith("/" + n)).ToList();
            int i = m.Success ? int.Parse(m.Groups[2].Value) : found.Count - 1;
            return i >= 0 && i < found.Count ? found[i] : null;
        }

        /// <summary>
        /// NAME.method or NAME.method(argument): presses a button that the prefab or scene wires to a
        /// public method of a component on the active object NAME (Unity's persistent call, with no
        /// argument or one fixed string, number, bool or object: a component argument is that of the
        /// active object the argument names; a method taking a pointer event (bool isDown,
        /// PointerEventData, object) is pressed and released). No prefab file holds that wiring here.
        /// </summary>
        private static bool pressWired(string name)
        {
            var m = System.Text.RegularExpressions.Regex.Match(name, @"^(.+)\.(\w+)(?:\((.*)\))?$");
            GameObject target = m.Success ? find(m.Groups[1].Value) : null;
            if (target == null)
                return false;
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
                foreach (var method in mb.GetType().GetMethods().Where(x => x.Name == m.Groups[2].Value && !x.IsStatic))
                {
                    var ps = method.GetParameters();
                    if (!m.Groups[3].Success && ps.Length == 3 && ps[0].ParameterType == typeof(bool) && ps[1].ParameterType == typeof(PointerEventData))
                    {
                        var data = new PointerEventData(EventSystem.current);
                        method.Invoke(mb, new object[] { true, data, null });
                        method.Invoke(mb, new object[] { false, data, null });
                        return true;
                    }
                    if (ps.Length == (m.Groups[3].Success ? 1 : 0))
                    {
                        method.Invoke(mb, ps.Length == 0 ? null : new[] { typeof(Component).IsAssignableFrom(ps[0].ParameterType)
                            ? find(m.Groups[3].Value)?.GetComponent(ps[0].ParameterType)
                            : Convert.ChangeType(m.Groups[3].Value, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) });
                        return true;
                    }
                }
            return false;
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
