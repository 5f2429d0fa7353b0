// Stand-in for Unity's UnityEngine: the frame loop, scenes, time, input, screen and camera.
// Engine is not Unity's: it is what the console player and the tests drive the stand-in with.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static List<GameObject> s_objects = new List<GameObject>();
        internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static List<Invocation> s_invokes = new List<Invocation>();
        internal static HashSet<GameObject> s_destroy = new HashSet<GameObject>();
        internal static List<GuiItem> s_drawing = new List<GuiItem>();
        internal static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>(), s_keysHeld = new HashSet<KeyCode>();
        internal static bool s_click;
        internal static Vector2 s_mouse;
        private static Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static string s_pendingLevel;

        /// <summary>
        /// What the last frame's OnGUI passes drew.
        /// </summary>
        public static List<GuiItem> Drawn = new List<GuiItem>();

        /// <summary>
        /// Clips started, and errors that scripts raised, since the list was last cleared.
        /// </summary>
        public static List<string> Played = new List<string>(), Errors = new List<string>();

        public static IEnumerable<GameObject> Objects { get { return s_objects.ToArray(); } }

        public static void RegisterScene(string name, Action build)
        {
            s_scenes[name] = build;
        }

        /// <summary>
        /// Drops every object, prefab and scene as a new start of the program does.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                MarkDestroyed(go);
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_invokes.Clear();
            s_destroy.Clear();
            s_scenes.Clear();
            Resources.s_prefabs.Clear();
            Drawn.Clear();
            Played.Clear();
            Errors.Clear();
            s_pendingLevel = null;
            Time.time = 0;
            Random.s_random = new System.Random(0);
            Physics2D.Reset();
            SetInput(null, null, false);
        }

        /// <summary>
        /// Sets the input for the next frame: keys pressed this frame, keys held, a click at the mouse.
        /// </summary>
        public static void SetInput(IEnumerable<KeyCode> down, IEnumerable<KeyCode> held, bool click)
        {
            s_keysDown = new HashSet<KeyCode>(down ?? new KeyCode[0]);
            s_keysHeld = new HashSet<KeyCode>(held ?? new KeyCode[0]);
            s_click = click;
        }

        /// <summary>
        /// Moves the mouse to a point of the screen, from the top left as GUI rects are.
        /// </summary>
        public static void MoveMouse(Vector2 guiPoint)
        {
            s_mouse = guiPoint;
        }

        public static void LoadNow(string level)
        {
            s_pendingLevel = level;
            EndFrame();
        }

        public static void Frame()
        {
            Time.time += FrameTime;
            for (int i = 0; i < s_behaviours.Count; i++)
            {
                if (!s_behaviours[i].m_started)
                {
                    s_behaviours[i].m_started = true;
                    Send(s_behaviours[i], "Start");
                }
            }
            Physics2D.Step(FrameTime);
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                // Update reaches every behaviour that is not destroyed, whether enabled is true or
                // false, unlike Unity, which calls Update and OnGUI only on enabled behaviours.
                Send(b, "Update");
            }
            foreach (Invocation invoke in s_invokes.ToArray())
            {
                if (invoke.Due <= Time.time + 1e-4f)
                {
                    s_invokes.Remove(invoke);
                    Send(invoke.Target, invoke.Method);
                }
            }
            s_drawing = new List<GuiItem>();
            foreach (MonoBehaviour b in s_behaviours.ToArray())
            {
                GUI.color = Color.white;
                GUILayoutUtility.s_y = 0;
                // OnGUI runs once per behaviour per frame in this stub, unlike Unity, which calls
                // it several times a frame, once for each GUI event such as layout, repaint and
                // input.
                Send(b, "OnGUI");
            }
            Drawn = s_drawing;
            EndFrame();
            SetInput(null, null, false);
        }

        private static void EndFrame()
        {
            DestroyPending();
            if (s_pendingLevel != null)
            {
                string level = s_pendingLevel;
                s_pendingLevel = null;
                foreach (GameObject go in s_objects)
                {
                    if (!Root(go).m_keep)
                    {
                        s_destroy.Add(go);
                    }
                }
                DestroyPending();
                s_scenes[level]();
                DestroyPending();
            }
        }

        private static GameObject Root(GameObject go)
        {
            return go.transform.parent == null ? go : Root(go.transform.parent.gameObject);
        }

        private static void DestroyPending()
        {
            while (s_destroy.Count > 0)
            {
                List<GameObject> doomed = new List<GameObject>(s_destroy);
                s_destroy.Clear();
                foreach (GameObject go in doomed)
                {
                    if (!go.m_destroyed)
                    {
                        foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>())
                        {
                            Send(b, "OnDestroy");
                        }
                        go.transform.SetParent(null);
                        MarkDestroyed(go);
                    }
                }
                s_objects.RemoveAll(o => o.m_destroyed);
                s_behaviours.RemoveAll(b => b.m_destroyed);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
            }
            go.transform.m_destroyed = true;
            foreach (Transform child in go.transform.m_children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        /// <summary>
        /// Takes a prefab out of the scene, so that it is neither run nor destroyed by a scene load.
        /// </summary>
        internal static void Unlist(GameObject go)
        {
            s_objects.Remove(go);
            foreach (Component c in go.m_components)
            {
                s_behaviours.Remove(c as MonoBehaviour);
            }
            foreach (Transform child in go.transform.m_children)
            {
                Unlist(child.gameObject);
            }
        }

        internal static GameObject Instantiate(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> made = new List<Component>();
            GameObject copy = Copy(original, null, map, made);
            copy.name = original.name + "(Clone)";
            foreach (Component c in made)
            {
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(c);
                        if (value is Object && map.ContainsKey(value))
                        {
                            f.SetValue(c, map[value]);
                        }
                    }
                }
            }
            foreach (Component c in made)
            {
                Send(c, "Awake");
            }
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map, List<Component> made)
        {
            GameObject go = new GameObject(original.name);
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.SetParent(parent);
            go.transform.CopyLocal(original.transform);
            foreach (Component c in original.m_components)
            {
                Component copy = (Component)c.Clone();
                if (copy is MonoBehaviour)
                {
                    ((MonoBehaviour)copy).m_started = false;
                }
                go.Attach(copy);
                map[c] = copy;
                made.Add(copy);
            }
            foreach (Transform child in original.transform.m_children)
            {
                Copy(child.gameObject, go.transform, map, made);
            }
            return go;
        }

        /// <summary>
        /// Calls a message by name, public or private, on a script; an error is logged as Unity does and the frame goes on.
        /// </summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            if (!(target is MonoBehaviour) || target.m_destroyed)
            {
                return;
            }
            MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(target.GetType().Name + "." + message + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
    }

    /// <summary>
    /// A call that MonoBehaviour.Invoke put off until a time.
    /// </summary>
    internal class Invocation
    {
        public float Due;
        public MonoBehaviour Target;
        public string Method;
    }

    public static class Time
    {
        /// <summary>
        /// A writable field that Frame advances by exactly 1/60 each frame, unlike Unity, where it
        /// is read-only and follows elapsed game time.
        /// </summary>
        public static float time;

        /// <summary>
        /// Always the fixed frame time here, unlike Unity, which smooths the measured frame times.
        /// </summary>
        public static float smoothDeltaTime { get { return Engine.FrameTime; } }
    }

    public enum KeyCode
    {
        None,
        Space,
        F,
        UpArrow,
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return new Vector3(Engine.s_mouse.x, Screen.height - Engine.s_mouse.y, 0); } }

        public static bool GetKeyDown(KeyCode key) { return Engine.s_keysDown.Contains(key); }

        public static bool GetKey(KeyCode key) { return Engine.s_keysHeld.Contains(key); }

        /// <summary>
        /// Only button 0 can report a press and every other button gives false, unlike Unity, which
        /// tracks the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.s_click; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, which gives the size of the actual window.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Application
    {
        public static void LoadLevel(string name)
        {
            Engine.s_pendingLevel = name;
        }
    }

    /// <summary>
    /// An orthographic camera looking along +z.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                // Found by the name Main Camera, unlike Unity, which picks the first enabled
                // camera tagged MainCamera.
                foreach (GameObject go in Engine.s_objects)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (go.name == "Main Camera" && camera != null)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            // The camera's rotation is ignored here, unlike Unity, which applies it when mapping a
            // screen point into the world.
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 p = transform.position;
            return new Vector3(p.x + (point.x - Screen.width / 2f) * unit, p.y + (point.y - Screen.height / 2f) * unit, p.z + point.z);
        }

        public Ray ScreenPointToRay(Vector3 point)
        {
            // The direction is always +z whatever the camera's rotation, unlike Unity, which uses
            // the camera's forward direction.
            return new Ray(ScreenToWorldPoint(point), new Vector3(0, 0, 1));
        }
    }
}
