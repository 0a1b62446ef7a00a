// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour):
// a plain scene of objects whose script messages are called by reflection, as Unity calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's scene of GameObjects and components. Objects live in a shared list in
    /// Runtime, and Refresh sends Awake or OnDisable whenever an object's active state in the
    /// hierarchy changes. Script messages are looked up by name through reflection, cached per
    /// type, and invoked so that the script's own exception is rethrown. Each RunFrame advances the
    /// clock, sends Start to behaviours not yet started, then Update, resumes waiting coroutines,
    /// sends LateUpdate and OnAnimatorIK, resumes end-of-frame coroutines and ages particle
    /// systems. Instantiate clones a hierarchy outside the scene, points references at the copies,
    /// then adds the clone to the scene and refreshes it.
    /// </summary>
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Runtime.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Runtime.Instantiate(original, root =>
            {
                root.position = position;
                root.rotation = rotation;
            });
        }

        /// <summary>
        /// Destruction happens at once, with OnDisable and OnDestroy sent during this call, whereas
        /// Unity delays the actual destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                Runtime.Destroy(go);
            else if (obj is Component c && obj != null)
                Runtime.DestroyComponent(c);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Runtime.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is T found)
                        return found;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool wasActive;
        bool active = true;
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
            Runtime.objects.Add(this);
            Runtime.Refresh(this);
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            Transform t = new Transform();
            t.gameObject = this;
            components.Add(t);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed)
                    return false;
                Transform parent = transform.parent;
                return parent == null ? inScene : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            active = value;
            Runtime.Refresh(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                    return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in transform.children)
            {
                if (!child.gameObject.activeSelf)
                    continue;
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            Collect(list);
            return list.ToArray();
        }

        void Collect<T>(List<T> list)
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                    list.Add(found);
            }
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelf)
                    child.gameObject.Collect(list);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            if (wasActive)
                Runtime.Wake(c);
            return c;
        }

        /// <summary>
        /// Unity's SendMessage logs an error by default when no component has the method, but this
        /// stub then does nothing.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour)
                    Runtime.Send(c, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Runtime.objects)
            {
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return owner.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Runtime.StartRoutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Runtime.FindMethod(GetType(), methodName);
            return Runtime.StartRoutine(this, (IEnumerator)Runtime.Call(m, this, new object[0]), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine r in Runtime.routines)
            {
                if (r.owner == this && r.name == methodName)
                    r.done = true;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator body;
        internal bool done;
        internal int frame;
        internal double due;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// The scene and its frame loop: which objects exist, which messages are due, which coroutines wait.
    /// </summary>
    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<ParticleSystem> particleSystems = new List<ParticleSystem>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        // Game time kept in double, so that waits end on the same frames however long the host has run.
        internal static double now;

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == name);
                if (found != null)
                    break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void Send(Component c, string name, object value = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
                return;
            object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { value };
            Call(m, c, args);
        }

        internal static void Wake(Component c)
        {
            if (c.awoken || !(c is MonoBehaviour))
                return;
            c.awoken = true;
            // Unity sends OnEnable right after Awake when a script becomes active, but this stub
            // never sends OnEnable.
            Send(c, "Awake");
        }

        /// <summary>
        /// Brings an object and its children to their active state: Awake when one first becomes
        /// active in the scene, OnDisable and the end of its coroutines when it stops being active.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now && !go.wasActive)
            {
                go.wasActive = true;
                foreach (Component c in go.components.ToArray())
                    Wake(c);
            }
            else if (!now && go.wasActive)
            {
                go.wasActive = false;
                StopRoutines(go);
                foreach (Component c in go.components.ToArray())
                {
                    if (c.awoken && !c.destroyed)
                        Send(c, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        static void StopRoutines(GameObject go)
        {
            foreach (Coroutine r in routines)
            {
                if (r.owner.gameObject == go)
                    r.done = true;
            }
        }

        internal static void Destroy(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (Transform child in go.transform.children.ToArray())
                Destroy(child.gameObject);
            bool wasActive = go.wasActive;
            go.wasActive = false;
            StopRoutines(go);
            foreach (Component c in go.components.ToArray())
            {
                if (wasActive && c.awoken)
                    Send(c, "OnDisable");
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken)
                    Send(c, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
            go.inScene = false;
            objects.Remove(go);
        }

        /// <summary>
        /// Unity refuses to destroy a Transform and logs an error. Here a Transform passed to
        /// Destroy is removed like any other component, and components[0] is then no longer the
        /// Transform.
        /// </summary>
        internal static void DestroyComponent(Component c)
        {
            if (c.gameObject.wasActive && c.awoken)
            {
                Send(c, "OnDisable");
                Send(c, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        /// <summary>
        /// Unloads the scene: every object in it is taken out of the scene first, so that OnDisable
        /// and OnDestroy find none of them, then destroyed.
        /// </summary>
        internal static void Clear()
        {
            List<GameObject> roots = objects.FindAll(go => go.transform.parent == null);
            foreach (GameObject go in objects)
                go.inScene = false;
            objects.Clear();
            foreach (GameObject go in roots)
                Destroy(go);
            routines.Clear();
            particleSystems.Clear();
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine r = new Coroutine { owner = owner, body = body, name = name };
            routines.Add(r);
            Step(r);
            return r;
        }

        static void Step(Coroutine r)
        {
            if (!r.body.MoveNext())
            {
                r.done = true;
                return;
            }
            r.frame = frame;
            if (r.body.Current is WaitForSeconds wait)
                r.due = now + wait.seconds;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine r in routines.ToArray())
            {
                if (r.done || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                    continue;
                bool waitsForEnd = r.body.Current is WaitForEndOfFrame;
                if (waitsForEnd != endOfFrame || (!endOfFrame && r.frame == frame) || (r.body.Current is WaitForSeconds && now < r.due))
                    continue;
                Step(r);
            }
            routines.RemoveAll(r => r.done);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b && b.awoken)
                        list.Add(b);
                }
            }
            return list;
        }

        static void Broadcast(List<MonoBehaviour> list, string message, Func<MonoBehaviour, bool> filter = null)
        {
            foreach (MonoBehaviour b in list)
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy && (filter == null || filter(b)))
                    Send(b, message);
            }
        }

        internal static void RunFrame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            now += deltaTime;
            List<MonoBehaviour> list = Behaviours();
            foreach (MonoBehaviour b in list)
            {
                if (!b.started && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Broadcast(list, "Update");
            RunRoutines(false);
            Broadcast(list, "LateUpdate");
            // Unity calls OnAnimatorIK during its animation update, before LateUpdate, and only
            // for layers with an IK pass. This stub calls it after LateUpdate for every behaviour
            // whose object has an Animator.
            Broadcast(list, "OnAnimatorIK", b => b.GetComponent<Animator>() != null);
            RunRoutines(true);
            foreach (ParticleSystem p in particleSystems.ToArray())
                p.Age(deltaTime);
            Input.keysDown.Clear();
        }

        internal static T Instantiate<T>(T original, Action<Transform> place) where T : Object
        {
            GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            GameObject root = Clone(source, map, made);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            }
            if (place != null)
                place(root.transform);
            foreach (GameObject go in made)
                go.inScene = true;
            objects.AddRange(made);
            Refresh(root);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<object, object> map, List<GameObject> made)
        {
            GameObject go = new GameObject(source.name, false);
            made.Add(go);
            go.layer = source.layer;
            if (!source.activeSelf)
                go.SetActive(false);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform copy = Clone(child.gameObject, map, made).transform;
                copy.parentField = go.transform;
                go.transform.children.Add(copy);
            }
            return go;
        }

        /// <summary>
        /// Copies a component's fields as Unity's serialization does: references into the copied
        /// hierarchy point at their copies, arrays and lists are the copy's own.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                // Every instance field is copied, private and non-serialized ones included,
                // whereas Unity copies only the fields it serializes: public ones or those marked
                // SerializeField.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (map.TryGetValue(value, out object mapped))
                return mapped;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            // Dictionaries are copied here, though Unity's serializer does not serialize them, so
            // a clone made by Unity would not carry their contents.
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
                return Activator.CreateInstance(type, value);
            return value;
        }
    }
}
