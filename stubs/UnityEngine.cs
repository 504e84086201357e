// Stand-in for the Unity engine (not rebuilt): the object model, the scene, frames and messages,
// with only the members that src/ calls, plus Engine, the host's side (scene builders, frames,
// prefabs, collisions). No rendering, input or physics simulation.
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

        static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        /// <summary>
        /// A destroyed object equals null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (!Alive(a) && !Alive(b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Destroying a component here only marks it destroyed and leaves it on its object, so
            // GetComponent and FindObjectsOfType still return it. Unity removes the component.
            Engine.doomed.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Components on active objects of the loaded scene, never on prefabs.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so FindObjectsOfType<GameObject> gives an empty array,
            // while Unity returns the game objects. Results come in a fixed depth-first hierarchy
            // order, which Unity does not promise.
            return Engine.SceneObjects().SelectMany(go => go.components).OfType<T>().ToArray();
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null, true);
        }

        /// <summary>
        /// Copies the original's whole tree; fields that pointed inside the original point inside
        /// the copy. The copy's behaviours get Awake and OnEnable at once.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            GameObject copy = Copy(source, map);
            foreach (var component in map.Values.OfType<Component>().Where(k => !(k is Transform)))
            {
                Remap(component, map);
            }
            copy.transform.SetParent(parent, worldPositionStays);
            if (copy.activeInHierarchy)
                copy.Activate();
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = (GameObject)source.MemberwiseClone();
            go.prefab = false;
            go.components = new List<Component>();
            map[source] = go;
            foreach (var component in source.components)
            {
                var copy = (Component)component.MemberwiseClone();
                copy.go = go;
                if (copy is MonoBehaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                go.components.Add(copy);
                map[component] = copy;
            }
            go.transform.parentTr = null;
            go.transform.children = new List<Transform>();
            foreach (var child in source.transform.children)
            {
                var childCopy = Copy(child.gameObject, map);
                childCopy.transform.parentTr = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        /// <summary>
        /// The copy is shallow apart from fields holding an Object or an Object array. Lists and
        /// arrays of other types, such as ParentManager.childsInfo, stay shared with the original,
        /// while Unity gives the copy its own.
        /// </summary>
        static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value is Object original && map.TryGetValue(original, out var copy))
                    {
                        field.SetValue(component, copy);
                    }
                    else if (value is Object[] array)
                    {
                        var copies = (Object[])array.Clone();
                        for (int i = 0; i < copies.Length; i++)
                            if (!ReferenceEquals(copies[i], null) && map.TryGetValue(copies[i], out var element))
                                copies[i] = element;
                        field.SetValue(component, copies);
                    }
                }
            }
        }
    }

    public class GameObject : Object
    {
        public string name;
        /// <summary>
        /// Any string can be set as a tag here. Unity throws for a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        internal List<Component> components = new List<Component>();
        internal bool prefab;
        bool active = true;

        /// <summary>
        /// Made in the loaded scene. With RectTransform among the types, that is its transform.
        /// </summary>
        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in types.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
            Engine.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                var parent = transform.parentTr;
                return active && !destroyed && (ReferenceEquals(parent, null) ? !prefab : parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            // Deactivating an object, or disabling a behaviour, never sends OnDisable here. Unity
            // does send it.
            if (activeInHierarchy)
                Activate();
        }

        /// <summary>
        /// Awake the first time, OnEnable each time; children after their parent.
        /// </summary>
        internal void Activate()
        {
            if (Engine.building)
                return;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (activeInHierarchy)
                    behaviour.Wake();
            }
            foreach (var child in transform.children.ToList())
            {
                if (child.gameObject.activeInHierarchy)
                    child.gameObject.Activate();
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Itself first, then its children; inactive objects only when includeInactive is set.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
                return default(T);
            var own = GetComponent<T>();
            return own != null ? own : transform.children.Select(c => c.gameObject.GetComponentInChildren<T>(includeInactive)).FirstOrDefault(c => c != null);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.go = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy && !Engine.building)
                behaviour.Wake();
            return component;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go.transform; } }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; !ReferenceEquals(t, null); t = t.parentTr)
            {
                var found = t.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public bool CompareTag(string tag)
        {
            return go.tag == tag;
        }
    }

    public enum Space
    {
        World,
        Self
    }

    /// <summary>
    /// Scale is kept but does not enter world positions.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (ReferenceEquals(parentTr, null))
                Engine.roots.Remove(gameObject);
            else
                parentTr.children.Remove(this);
            parentTr = newParent;
            if (ReferenceEquals(newParent, null))
                Engine.roots.Add(gameObject);
            else
                newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(parentTr, null) ? localPosition : parentTr.position + parentTr.rotation * localPosition; }
            set { localPosition = ReferenceEquals(parentTr, null) ? value : Quaternion.Inverse(parentTr.rotation) * (value - parentTr.position); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentTr, null) ? localRotation : parentTr.rotation * localRotation; }
            set { localRotation = ReferenceEquals(parentTr, null) ? value : Quaternion.Inverse(parentTr.rotation) * value; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.Self)
                localRotation = localRotation * Quaternion.Euler(eulers);
            else
                rotation = Quaternion.Euler(eulers) * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// This reads and writes localPosition directly and ignores anchors and pivot, which
        /// Unity's anchoredPosition takes into account.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                if (value && this is MonoBehaviour behaviour && go.activeInHierarchy && !Engine.building)
                    behaviour.Wake();
            }
        }

        internal bool Live { get { return !destroyed && on && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabled && gameObject.activeInHierarchy)
                Send("OnEnable");
        }

        /// <summary>
        /// Calls the message by name, private ones too, when this behaviour has it.
        /// </summary>
        internal void Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(this, method.GetParameters().Length == 0 ? null : args);
        }

        /// <summary>
        /// Runs the body to its first yield at once.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            coroutine.Step();
            return coroutine;
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        float resumeAt;
        int resumeFrame;

        internal void Step()
        {
            Engine.coroutines.Remove(this);
            if (!routine.MoveNext())
                return;
            resumeFrame = Engine.frame + 1;
            // Yielding another Coroutine only waits one frame here. Unity waits until that
            // coroutine finishes.
            resumeAt = Engine.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            Engine.coroutines.Add(this);
        }

        /// <summary>
        /// WaitForEndOfFrame resumes at the frame's end; the others after Update once due.
        /// </summary>
        internal void Tick(bool endOfFrame)
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
                Engine.coroutines.Remove(this);
            else if (endOfFrame == routine.Current is WaitForEndOfFrame && (endOfFrame || (Engine.frame >= resumeFrame && Engine.time >= resumeAt)))
                Step();
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>
        /// A fixed 1/60 s frame.
        /// </summary>
        public static float deltaTime { get { return timeScale / 60f; } }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float Range(float min, float max)
        {
            // The result is always below max, while Unity's float Range can return max itself.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    /// <summary>
    /// The host's side, which Unity keeps to itself: scene builders, frames, prefabs, and the
    /// collisions and triggers that its physics would report.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static bool building;
        internal static int frame;
        internal static float time;
        internal static int sceneToLoad = -1;

        internal static IEnumerable<GameObject> SceneObjects()
        {
            var stack = new Stack<GameObject>(roots.Where(r => r.activeInHierarchy).Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                yield return go;
                foreach (var child in Enumerable.Reverse(go.transform.children).Where(c => c.gameObject.activeSelf))
                    stack.Push(child.gameObject);
            }
        }

        /// <summary>
        /// Keeps the object out of the scene, to be copied by Instantiate.
        /// </summary>
        public static void MakePrefab(GameObject go)
        {
            roots.Remove(go);
            go.prefab = true;
        }

        /// <summary>
        /// Delivers a message (OnCollisionEnter, OnTriggerEnter) to every behaviour of the object.
        /// </summary>
        public static void Send(GameObject go, string message, object argument)
        {
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
                behaviour.Send(message, argument);
        }

        /// <summary>
        /// One frame: Start, Update, coroutines, LateUpdate, then the frame's end.
        /// </summary>
        public static void Frame()
        {
            var behaviours = SceneObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => b.Live && !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.Live && b.started))
                behaviour.Send("Update");
            coroutines.ToList().ForEach(c => c.Tick(false));
            foreach (var behaviour in behaviours.Where(b => b.Live && b.started))
                behaviour.Send("LateUpdate");
            coroutines.ToList().ForEach(c => c.Tick(true));
            time += Time.deltaTime;
            frame++;
            doomed.ToList().ForEach(Kill);
            doomed.Clear();
            if (sceneToLoad >= 0)
                Load();
        }

        static void Load()
        {
            roots.ToList().ForEach(Kill);
            coroutines.Clear();
            building = true;
            scenes[sceneToLoad]();
            sceneToLoad = -1;
            building = false;
            foreach (var root in roots.ToList())
            {
                if (root.activeInHierarchy)
                    root.Activate();
            }
        }

        /// <summary>
        /// A killed behaviour receives neither OnDisable nor OnDestroy. Unity sends both.
        /// </summary>
        static void Kill(Object obj)
        {
            var go = obj as GameObject;
            if (go == null)
            {
                obj.destroyed = true;
                return;
            }
            go.transform.SetParent(null, false);
            roots.Remove(go);
            foreach (var child in go.transform.children.ToList())
                Kill(child.gameObject);
            go.components.ForEach(c => c.destroyed = true);
            go.destroyed = true;
        }

        /// <summary>
        /// Back to an empty world, as at the program's start.
        /// </summary>
        public static void Reset()
        {
            roots.ToList().ForEach(Kill);
            coroutines.Clear();
            doomed.Clear();
            sceneToLoad = -1;
            Time.timeScale = 1;
        }
    }
}
