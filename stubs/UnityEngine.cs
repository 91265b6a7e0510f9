// Stand-in for Unity's UnityEngine runtime, which cannot be had here. It runs the game's scripts as
// Unity would: the GameObject/Component/Transform tree; MonoBehaviour messages (Awake and OnEnable
// when a component becomes active in the hierarchy, Start before its first Update, Update each frame,
// OnDisable); Invoke and coroutines on game time; Instantiate and Destroy; PlayerPrefs kept in a file;
// Input set by the player; a camera looking straight down with box-collider raycasts; audio that
// tells what played; and the math types the game uses. Engine, at the end, is what the player drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class Object
    {
        /// <summary>
        /// Destroyed objects are only flagged; Object has no == overload here, so unlike Unity a
        /// destroyed object does not compare equal to null.
        /// </summary>
        internal bool destroyed;

        public string name;

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);

        /// <summary>Clones the object with its children and components; references inside the
        /// original point at the clone's own objects, references outside stay.</summary>
        public static GameObject Instantiate(GameObject original) => Engine.Clone(original);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public int layer;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Engine.Attach(this, transform);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Engine.Attach(this, component);
            Engine.Sync(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                Engine.Sync(this);
            }
        }

        public bool isActiveAndEnabled => on && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableSent, started;

        public void Invoke(string methodName, float time) => Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Engine.now + time });

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Engine.now + time, repeat = repeatRate });

        public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == this && t.method == methodName);

        /// <summary>Runs at once up to its first yield; an inactive object starts none.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine '" + methodName + "' couldn't be started because " + gameObject.name + " is inactive");
                return null;
            }
            var routine = new Engine.Routine { owner = this, method = methodName, body = (IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null) };
            Engine.routines.Add(routine);
            Engine.Advance(routine);
            return new Coroutine();
        }

        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.method == methodName);
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        /// <summary>World position is the parents' positions added up (no rotation or scale).</summary>
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Keeps the world position, as Unity's SetParent does by default.</summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            Link(newParent);
            position = world;
            Engine.Refresh(gameObject);
        }

        internal void Link(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Matches only a direct child's exact name; Unity's Find also takes a path such as "a/b"
        /// through deeper children.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.gameObject.name == childName);

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// Takes the first active, enabled camera; Unity's Camera.main takes the first enabled
        /// camera tagged MainCamera, and there are no tags here.
        /// </summary>
        public static Camera main => Engine.all.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);

        // World units per screen pixel at one unit of depth below the camera.
        float Spread => (float)Math.Tan(fieldOfView * Math.PI / 360) / (Screen.height * 0.5f);

        /// <summary>The camera looks straight down: screen x is world x, screen y is world z.</summary>
        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(transform.position, new Vector3((pos.x - Screen.width * 0.5f) * Spread, -1, (pos.y - Screen.height * 0.5f) * Spread));

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var eye = transform.position;
            float depth = eye.y - world.y;
            return new Vector3(Screen.width * 0.5f + (world.x - eye.x) / (depth * Spread), Screen.height * 0.5f + (world.z - eye.z) / (depth * Spread), depth);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable sizes; Unity's Screen.width and Screen.height are read-only properties
        /// that follow the actual window.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>Nearest active box collider on a layer in the mask that the ray meets within
        /// maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool hit = false;
            // Only BoxColliders take part, as axis-aligned boxes sized by size alone; Unity also
            // turns and scales a box with its transform and tests the other collider types.
            foreach (var box in Engine.all.OfType<BoxCollider>().Where(b => b.isActiveAndEnabled && (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                var center = box.transform.position + box.center;
                // near starts at 0, so a ray whose origin lies inside a box hits it at distance 0;
                // Unity's raycasts do not report colliders they start inside.
                float near = 0, far = maxDistance;
                for (int axis = 0; axis < 3 && near <= far; axis++)
                {
                    float low = center[axis] - box.size[axis] * 0.5f, high = center[axis] + box.size[axis] * 0.5f;
                    if (Math.Abs(ray.direction[axis]) < 1e-9)
                    {
                        if (ray.origin[axis] < low || ray.origin[axis] > high) near = far + 1;
                        continue;
                    }
                    float t1 = (low - ray.origin[axis]) / ray.direction[axis], t2 = (high - ray.origin[axis]) / ray.direction[axis];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && (!hit || near < hitInfo.distance))
                {
                    hit = true;
                    hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * near, distance = near };
                }
            }
            return hit;
        }
    }

    public static class LayerMask
    {
        // The project's layer settings: Unity's built-in layers and the game's "Stage".
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0, ["Ignore Raycast"] = 2, ["UI"] = 5, ["Stage"] = 8 };

        public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out var layer) ? layer : -1;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    /// <summary>The speaker: every clip played is added to Played, which the player reads out.</summary>
    public class AudioSource : Behaviour
    {
        public static readonly List<string> Played = new List<string>();
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop, even for a clip that does not loop; in Unity it
            // turns false when such a clip ends.
            isPlaying = true;
            Played.Add(clip.name);
        }

        public void PlayOneShot(AudioClip oneShot) => Played.Add(oneShot.name);

        public void Stop() => isPlaying = false;
    }

    /// <summary>Mouse button 0 and the pointer, set by the player between frames.</summary>
    public static class Input
    {
        static bool held, down, up;
        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Buttons other than 0 always read as not pressed; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static void SetMouse(bool pressed, Vector3 position)
        {
            down = pressed && !held;
            up = !pressed && held;
            held = pressed;
            mousePosition = position;
        }

        internal static void EndFrame() => down = up = false;

        internal static void Reset()
        {
            held = down = up = false;
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Kept in the JSON file at FilePath: HUARONGDAO_PREFS, else a file under the user's
    /// local application data, outside the checkout.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath = Environment.GetEnvironmentVariable("HUARONGDAO_PREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "huarongdao", "playerprefs.json");

        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        /// <summary>Points PlayerPrefs at another file, read on first use.</summary>
        public static void Load(string path)
        {
            FilePath = path;
            values = null;
        }

        public static string GetString(string key) => Values.TryGetValue(key, out var value) ? value : "";

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        /// <summary>Draws in the editor's scene view only; there is none here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1 and reseeded by Engine.Reset, so every run draws the same numbers; Unity
        /// seeds its generator differently on each start.
        /// </summary>
        internal static System.Random source = new System.Random(1);

        /// <summary>Integer in [min, max).</summary>
        public static int Range(int min, int max) => source.Next(min, max);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// A zero vector gives NaN components here; Unity's normalized returns the zero vector when
        /// the magnitude is too small.
        /// </summary>
        public Vector3 normalized => this / magnitude;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        /// <summary>
        /// t is not clamped, so t outside 0..1 extrapolates; Unity's Vector3.Lerp clamps t to [0,
        /// 1] and only LerpUnclamped does not.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Rotation by Unity's order: z, then x, then y (degrees).</summary>
        public static Quaternion Euler(Vector3 euler)
        {
            double cx = Math.Cos(euler.x * Math.PI / 360), sx = Math.Sin(euler.x * Math.PI / 360);
            double cy = Math.Cos(euler.y * Math.PI / 360), sy = Math.Sin(euler.y * Math.PI / 360);
            double cz = Math.Cos(euler.z * Math.PI / 360), sz = Math.Sin(euler.z * Math.PI / 360);
            return new Quaternion((float)(sx * cy * cz + cx * sy * sz), (float)(cx * sy * cz - sx * cy * sz),
                (float)(cx * cy * sz - sx * sy * cz), (float)(cx * cy * cz + sx * sy * sz));
        }

        /// <summary>
        /// As with Vector3.Lerp here, t is not clamped, while Unity's Quaternion.Lerp clamps it to
        /// [0, 1].
        /// </summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            var q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
    }

    /// <summary>The engine's loop: what Unity does between and within frames. The player calls Reset
    /// and Step; the rest is for the stand-ins.</summary>
    public static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat = -1;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator body;
            public double resume;
            public int frame;
            public bool endOfFrame;
        }

        internal static readonly List<Component> all = new List<Component>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double now;
        public static int frameCount { get; private set; }

        /// <summary>A clean engine: no objects, timers, coroutines, tweens, requests or input left.</summary>
        public static void Reset()
        {
            all.Clear();
            timers.Clear();
            routines.Clear();
            destroyQueue.Clear();
            AudioSource.Played.Clear();
            DG.Tweening.TweenManager.active.Clear();
            BestHTTP.HTTPManager.Reset();
            Input.Reset();
            Random.source = new System.Random(1);
            now = 0;
            frameCount = 0;
        }

        /// <summary>One frame of the given game time.</summary>
        public static void Step(float deltaTime)
        {
            frameCount++;
            now += deltaTime;
            BestHTTP.HTTPManager.OnUpdate();
            var behaviours = all.OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in behaviours.Where(b => b.started && b.isActiveAndEnabled))
                Send(b, "Update");
            foreach (var timer in timers.Where(t => t.due <= now + 1e-6).OrderBy(t => t.due).ToList())
            {
                if (!timers.Contains(timer)) continue;
                if (timer.repeat > 0) timer.due += timer.repeat;
                else timers.Remove(timer);
                if (!timer.owner.destroyed) Send(timer.owner, timer.method, true);
            }
            foreach (var routine in routines.Where(r => !r.endOfFrame && r.frame < frameCount && r.resume <= now + 1e-6).ToList())
                Advance(routine);
            DG.Tweening.TweenManager.Update(deltaTime);
            foreach (var routine in routines.Where(r => r.endOfFrame).ToList())
                Advance(routine);
            foreach (var obj in destroyQueue.ToList())
                if (obj is GameObject go) DestroyNow(go);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        internal static void Attach(GameObject go, Component component)
        {
            component.gameObject = go;
            go.components.Add(component);
            if (!(component is Transform)) all.Add(component);
        }

        /// <summary>Brings a component's messages in line with its object's state in the hierarchy.</summary>
        internal static void Sync(Component component)
        {
            if (!(component is MonoBehaviour b) || b.destroyed) return;
            bool live = b.gameObject.activeInHierarchy;
            if (live && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool enabled = b.on && b.gameObject.activeInHierarchy;
            if (enabled && !b.enableSent)
            {
                b.enableSent = true;
                Send(b, "OnEnable");
            }
            else if (!enabled && b.enableSent)
            {
                b.enableSent = false;
                Send(b, "OnDisable");
            }
            if (!b.gameObject.activeInHierarchy) routines.RemoveAll(r => r.owner == b);
        }

        internal static void Refresh(GameObject go)
        {
            foreach (var component in go.components.ToList()) Sync(component);
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = found;
        }

        static void Send(MonoBehaviour b, string message, bool required = false)
        {
            var method = FindMethod(b.GetType(), message);
            if (method == null)
            {
                if (required) Debug.Log("Trying to Invoke method: " + b.GetType().Name + "." + message + " couldn't be called.");
                return;
            }
            Call(() => method.Invoke(b, null));
        }

        /// <summary>Runs game code as Unity does: an exception is logged and the frame goes on.</summary>
        public static void Call(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.Error.WriteLine(e);
            }
        }

        internal static void Advance(Routine routine)
        {
            bool more = false;
            Call(() => more = routine.body.MoveNext());
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frameCount;
            routine.endOfFrame = routine.body.Current is WaitForEndOfFrame;
            routine.resume = now + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            go.active = false;
            Refresh(go);
            go.transform.Link(null);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var component in go.components)
            {
                component.destroyed = true;
                all.Remove(component);
            }
            timers.RemoveAll(t => t.owner.gameObject == go);
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component source && !(source is Transform))
                    CopyFields(source, (Component)pair.Value, map);
            Refresh(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { active = source.active, layer = source.layer };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.Link(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localRotation = source.transform.localRotation;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                Attach(go, clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        // Copies what Unity serializes: public and [SerializeField] fields, but no delegates.
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour b) ((Behaviour)target).on = b.on;
            for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsDefined(typeof(NonSerializedAttribute)) || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
                        continue;
                    var value = field.GetValue(source);
                    if (value is Object obj && map.TryGetValue(obj, out var inside)) value = inside;
                    else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object item && map.TryGetValue(item, out var mapped)) copy.SetValue(mapped, i);
                        value = copy;
                    }
                    // Any other reference value, such as a List, a Dictionary or an instance of a
                    // serializable class, is shared with the original here; Unity's clone gets its
                    // own copy of serialized lists and classes, and fields Unity does not
                    // serialize, such as a Dictionary, keep the clone's initial values.
                    field.SetValue(target, value);
                }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        /// <summary>
        /// A field here, so color.a can be assigned in place; Unity's Graphic.color is a property,
        /// so assigning color.a directly does not compile there.
        /// </summary>
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Toggle : Behaviour
    {
        /// <summary>
        /// Plain fields: setting isOn here, or Scrollbar.value or InputField.text below, triggers
        /// nothing, whereas Unity's setters invoke the control's onValueChanged event.
        /// </summary>
        public bool isOn;
    }

    public class Scrollbar : Behaviour
    {
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public bool horizontal = true;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}
