// Stand-in for the Unity engine (UnityEngine), a host program that is not rebuilt here.
// It keeps the members that src/ calls: objects and components, the active hierarchy, the
// lifecycle messages, coroutines, and a FrameDriver that the program and the tests call to run
// frames. Rendering, physics, input, animation and sound are the engine's and do nothing here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        // The object goes at the end of the frame, as in the engine.
        public static void Destroy(Object obj)
        {
            // Here a component leaves its object and counts as destroyed at once, with no
            // OnDisable or OnDestroy call; Unity also waits until the end of the frame for
            // components.
            if (obj is GameObject go) FrameDriver.toDestroy.Add(go);
            else if (obj is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
        }

        public static T Instantiate<T>(T original) where T : Object { return Copy(original, null); }
        /// <summary>
        /// The rotation argument is ignored here; Unity gives the copy that rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Copy(original, position); }

        static T Copy<T>(T original, Vector3? position) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = source.Clone(null);
            if (position != null) copy.transform.position = position.Value;
            if (copy.activeInHierarchy) copy.Toggle(true);
            if (original is Component c) return (T)(Object)copy.components[source.components.IndexOf(c)];
            return (T)(Object)copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            // Every object here starts with a RectTransform, even outside a canvas; Unity gives a
            // new GameObject a plain Transform.
            AddComponent<RectTransform>();
            FrameDriver.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Toggle(value);
        }

        internal void Toggle(bool on)
        {
            if (FrameDriver.loading) return;
            if (on) Wake();
            else foreach (Component c in components.ToArray()) FrameDriver.Call(c, "OnDisable");
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.active) child.gameObject.Toggle(on);
        }

        internal void Wake()
        {
            foreach (Component c in components.ToArray())
            {
                if (!c.awoken) { c.awoken = true; FrameDriver.Call(c, "Awake"); }
                FrameDriver.Call(c, "OnEnable");
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if (!FrameDriver.loading && activeInHierarchy) { c.awoken = true; FrameDriver.Call(c, "Awake"); FrameDriver.Call(c, "OnEnable"); }
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        // Looks at this object, then its children depth first, inactive ones included.
        public T GetComponentInChildren<T>()
        {
            // Unity's GetComponentInChildren without includeInactive returns components only from
            // active objects.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        // Finds an active object by name, or by a path such as "Managers/MoneyManager".
        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject go in FrameDriver.objects.ToArray())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                Transform found = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        // A copy with its children and components; public fields are copied, the rest starts new.
        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent, false);
            foreach (Component c in components.Skip(1))
            {
                Component made = (Component)Activator.CreateInstance(c.GetType());
                // Field values are assigned as they are, so a copied list or array is the same
                // instance in both objects, and a reference to an object inside the copied
                // hierarchy still points into the original; Unity's Instantiate gives the copy its
                // own collections and points such references at the copy.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    f.SetValue(made, f.GetValue(c));
                made.gameObject = copy;
                copy.components.Add(made);
            }
            foreach (Transform child in transform.children) child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            FrameDriver.Resume(c);
            if (!c.done) FrameDriver.coroutines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) { routine.done = true; }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal double until;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Only parent positions add up here; Unity also applies each parent's rotation and
            // scale, and localEulerAngles and localScale play no part in this sum.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) position = world;
        }

        // Finds a child by name, or a descendant by a path such as "ItemBgGrp/Icon".
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
                found = found == null ? null : found.children.FirstOrDefault(t => t.name == part);
            return found;
        }
    }

    public class RectTransform : Transform { }

    public class CanvasGroup : Component { public float alpha = 1f; }

    // Animation and sound are the engine's; these only take the calls.
    public class Animator : Component { public void Play(string stateName) { } }

    public class AudioSource : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    // Plays for duration seconds each time its object becomes active, then counts as stopped.
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        double startTime;
        void OnEnable() { startTime = FrameDriver.time; }
        public bool isStopped { get { return FrameDriver.time - startTime >= duration; } }
    }

    // Art is missing here: a sprite is a blank placeholder with a name.
    public class Sprite : Object { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }

        // The shortest turn from one direction to the other.
        public static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            float lengths = Mathf.Sqrt((from.x * from.x + from.y * from.y + from.z * from.z) * (to.x * to.x + to.y * to.y + to.z * to.z));
            Quaternion q = new Quaternion { x = from.y * to.z - from.z * to.y, y = from.z * to.x - from.x * to.z, z = from.x * to.y - from.y * to.x, w = lengths + from.x * to.x + from.y * to.y + from.z * to.z };
            float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            // For opposite directions the cross product and w are both zero, so n is zero and
            // every part becomes NaN; Unity returns a half turn.
            return new Quaternion { x = q.x / n, y = q.y / n, z = q.z / n, w = q.w / n };
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        /// <summary>
        /// Each part must match exactly here, while Unity's operator counts colours that are nearly
        /// equal as equal.
        /// </summary>
        public static bool operator ==(Color p, Color q) { return p.r == q.r && p.g == q.g && p.b == q.b && p.a == q.a; }
        public static bool operator !=(Color p, Color q) { return !(p == q); }
        public override bool Equals(object other) { return other is Color c && this == c; }
        public override int GetHashCode() { return (r, g, b, a).GetHashCode(); }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
        /// <summary>
        /// NextDouble never reaches 1, whereas Unity's Random.value can return 1.
        /// </summary>
        public static float value { get { return (float)random.NextDouble(); } }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// A fixed name; in Unity it is the name of the scene last loaded.
        /// </summary>
        public static string loadedLevelName = "Main";
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    // Does the engine's part: loads a scene, then runs frames of FrameTime seconds, each with
    // Start, Update, due messages, coroutines, tweens, LateUpdate and the destroys asked for.
    public static class FrameDriver
    {
        public const double FrameTime = 1.0 / 30;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<GameObject> toDestroy = new List<GameObject>();
        internal static bool loading;
        internal static double time;
        static int frame;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Builds a scene with the lifecycle held back, then wakes every active object, as a load does.
        public static void Load(Action buildScene)
        {
            loading = true;
            try { buildScene(); } finally { loading = false; }
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy) go.Wake();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Step();
        }

        public static void Step()
        {
            frame++;
            time += FrameTime;
            Time.deltaTime = (float)FrameTime;
            Component[] live = Live();
            foreach (Component c in live)
                if (c.awoken && !c.started && c && c.gameObject.activeInHierarchy) { c.started = true; Call(c, "Start"); }
            foreach (Component c in live)
                if (c && c.gameObject.activeInHierarchy) Call(c, "Update");
            com.ootii.Messages.MessageDispatcher.Update();
            foreach (Coroutine c in coroutines.ToArray())
                if (c.frame <= frame && c.until <= time + 1e-6) Resume(c);
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.Tweener.UpdateAll((float)FrameTime);
            foreach (Component c in Live()) Call(c, "LateUpdate");
            foreach (GameObject go in toDestroy.ToArray()) Remove(go);
            toDestroy.Clear();
        }

        public static void Pause(bool paused)
        {
            foreach (Component c in Live()) Call(c, "OnApplicationPause", paused);
        }

        public static void Quit()
        {
            foreach (Component c in Live()) Call(c, "OnApplicationQuit");
        }

        // Delivers a tap: to an interactable Button's listeners, or OnMouseDown where there is no
        // Button. False when the Button is not interactable.
        public static bool Tap(GameObject go)
        {
            UI.Button button = go.GetComponent<UI.Button>();
            if (button == null)
            {
                foreach (Component c in go.components.ToArray()) Call(c, "OnMouseDown");
                return true;
            }
            if (!button.interactable) return false;
            button.onClick.Invoke();
            return true;
        }

        // Ends the scene and clears the saved data, messages and tweens: a fresh start.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) Remove(go);
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            com.ootii.Messages.MessageDispatcher.Clear();
            DG.Tweening.Tweener.running.Clear();
            ES2.store.Clear();
            time = 0;
        }

        static Component[] Live()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).ToArray();
        }

        static void Remove(GameObject go)
        {
            // Neither this removal nor Destroy calls OnDestroy; Unity calls it on each component
            // of a destroyed object.
            if (go.destroyed) return;
            if (go.activeInHierarchy) go.SetActive(false);
            foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
            go.transform.SetParent(null);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void Resume(Coroutine c)
        {
            if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext()) { c.done = true; return; }
            // Only WaitForSeconds delays past the next frame; anything else yielded, a nested
            // IEnumerator or Coroutine included, waits one frame, whereas Unity runs a yielded
            // coroutine to its end before going on.
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.frame = frame + 1;
            c.until = time + (wait == null ? 0 : wait.seconds);
        }

        // Sends a lifecycle message to a component that has the method; an error is logged, as the
        // engine does, and the frame goes on.
        internal static void Call(Component c, string method, params object[] args)
        {
            var key = (c.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }
    }
}
