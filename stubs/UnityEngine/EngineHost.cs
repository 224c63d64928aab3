// Stand-in for the Unity engine's player loop and the host's side of it: the host registers the
// scene builders, loads scene 0, steps frames and sets the inputs. Not Unity's code: it runs the
// scripts' messages (Awake, OnEnable, Start, Update) and coroutines in the order that the game's
// scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly Dictionary<int, Action> _builders = new Dictionary<int, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static List<GameObject> _objects = new List<GameObject>();
        private static List<Coroutine> _coroutines = new List<Coroutine>();
        private static bool _loading;
        private static int _pendingScene = -1;
        internal static int _frame;

        // How many times Application.Quit has been called.
        public static int quitCount;

        public static void RegisterScene(int buildIndex, Action builder)
        {
            _builders[buildIndex] = builder;
        }

        // Destroys every object, builds the scene, then sends Awake to every script on an active
        // object and OnEnable to the enabled ones.
        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject gameObject in _objects)
            {
                gameObject._destroyed = true;
                gameObject._components.ForEach(component => component._destroyed = true);
            }
            _objects = new List<GameObject>();
            _coroutines = new List<Coroutine>();
            _pendingScene = -1;
            Time._levelLoadTime = Time._time;
            _loading = true;
            try
            {
                _builders[buildIndex]();
            }
            finally
            {
                _loading = false;
            }
            Wake(Scripts(_objects));
        }

        // One frame: Start before a script's first Update, Update for every enabled script on an
        // active object, then the coroutines, then a scene load asked for during the frame.
        public static void Step(float deltaTime)
        {
            _frame++;
            Time._deltaTime = deltaTime * Time.timeScale;
            Time._time += Time._deltaTime;
            Input.NextFrame();
            foreach (MonoBehaviour script in Scripts(_objects))
            {
                if (IsRunning(script) && !script._started)
                {
                    script._started = true;
                    Send(script, "Start");
                }
                if (IsRunning(script))
                {
                    Send(script, "Update");
                }
            }
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                coroutine.Step();
            }
            _coroutines.RemoveAll(coroutine => coroutine._done);
            if (_pendingScene >= 0)
            {
                LoadScene(_pendingScene);
            }
        }

        public static void SetAxis(string axisName, float value)
        {
            Input._axes[axisName] = value;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.Press("KeyCode." + key, down);
        }

        public static void SetButton(string buttonName, bool down)
        {
            Input.Press(buttonName, down);
        }

        internal static void RequestScene(int buildIndex)
        {
            _pendingScene = buildIndex;
        }

        internal static void Register(GameObject gameObject)
        {
            _objects.Add(gameObject);
        }

        internal static GameObject FindWithTag(string tag)
        {
            return _objects.Find(gameObject => gameObject.tag == tag);
        }

        internal static void Added(Component component)
        {
            if (!_loading && component is MonoBehaviour script && script.gameObject.activeInHierarchy)
            {
                Wake(new List<MonoBehaviour> { script });
            }
        }

        internal static void Enabled(Behaviour behaviour)
        {
            if (!_loading && behaviour is MonoBehaviour script && script._awoken && script.gameObject.activeInHierarchy)
            {
                Send(script, "OnEnable");
            }
        }

        // Activation wakes the scripts below the object the first time and enables them;
        // deactivation stops the coroutines of every script that is no longer active.
        internal static void ActiveChanged(GameObject gameObject)
        {
            if (_loading)
            {
                return;
            }
            if (gameObject.activeInHierarchy)
            {
                Wake(Scripts(new List<GameObject> { gameObject }, true));
                return;
            }
            foreach (Coroutine coroutine in _coroutines)
            {
                if (!coroutine._owner.gameObject.activeInHierarchy)
                {
                    coroutine._done = true;
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            _coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        private static void Wake(List<MonoBehaviour> scripts)
        {
            foreach (MonoBehaviour script in scripts)
            {
                if (!script._awoken && script.gameObject.activeInHierarchy)
                {
                    script._awoken = true;
                    Send(script, "Awake");
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (script._awoken && script.enabled && script.gameObject.activeInHierarchy)
                {
                    Send(script, "OnEnable");
                }
            }
        }

        private static bool IsRunning(MonoBehaviour script)
        {
            return !script._destroyed && script._awoken && script.enabled && script.gameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> Scripts(List<GameObject> gameObjects, bool withChildren = false)
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject gameObject in gameObjects)
            {
                foreach (Component component in gameObject._components)
                {
                    if (component is MonoBehaviour script)
                    {
                        scripts.Add(script);
                    }
                }
                if (withChildren)
                {
                    scripts.AddRange(Scripts(gameObject.transform._children.ConvertAll(child => child.gameObject), true));
                }
            }
            return scripts;
        }

        // Messages are found by name, private or public, as Unity does.
        private static void Send(MonoBehaviour script, string message)
        {
            Type type = script.GetType();
            if (!_messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                _messages[(type, message)] = method;
            }
            method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
