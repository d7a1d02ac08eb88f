// Stand-in for Unity's player loop: loads a scene built in code, gives its serialized fields their
// defaults, calls Awake, Start and Update, runs coroutines on simulated time, clones and destroys
// objects, and keeps the records of what the stand-ins played or sent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineLoop
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<string> records = new List<string>();

        /// <summary>Forgets the loaded scene and every stand-in's state, as a new start of the program.</summary>
        public static void Reset()
        {
            roots.Clear();
            coroutines.Clear();
            records.Clear();
            Time.time = 0;
            Time.frameCount = 0;
            UICamera.ignoreAllEvents = false;
            PlayerPrefs.Forget();
            DarkTonic.MasterAudio.MasterAudio.Reset();
        }

        public static void Record(string what) { records.Add(what); }

        public static List<string> TakeRecords()
        {
            var taken = new List<string>(records);
            records.Clear();
            return taken;
        }

        /// <summary>Fills the defaults, then wakes the active objects, parents first.</summary>
        public static void Load(GameObject root)
        {
            FillDefaults(root);
            roots.Add(root);
            AwakeTree(root);
        }

        public static bool InScene(GameObject go)
        {
            var t = go.transform;
            while (t.parent != null)
                t = t.parent;
            return !go.destroyed && roots.Contains(t.gameObject);
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return roots.ToArray().SelectMany(Tree);
        }

        public static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var d in Tree(child.gameObject))
                    yield return d;
        }

        /// <summary>
        /// Gives each serialized field still null its default: a string "", an empty list or array,
        /// a new object of a [Serializable] class, and for a reference to a component or GameObject
        /// the enclosing one where a parent has that type, else (for the stand-ins' own types and
        /// GameObject) a new child object named after the field.
        /// </summary>
        public static void FillDefaults(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                foreach (var f in SerializedFields(c.GetType()).Where(f => f.GetValue(c) == null))
                {
                    var value = DefaultFor(f, go);
                    if (value != null)
                        f.SetValue(c, value);
                }
            foreach (var child in go.transform.children.ToArray())
                FillDefaults(child.gameObject);
        }

        static object DefaultFor(FieldInfo f, GameObject go)
        {
            var t = f.FieldType;
            if (t == typeof(string))
                return "";
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(t);
            if (t == typeof(GameObject))
                return NewChild(go, f.Name).gameObject;
            if (typeof(Component).IsAssignableFrom(t))
            {
                for (var p = go.transform.parent; p != null; p = p.parent)
                {
                    var found = p.gameObject.components.FirstOrDefault(t.IsInstanceOfType);
                    if (found != null)
                        return found;
                }
                if (t.Assembly == typeof(EngineLoop).Assembly && !t.IsAbstract)
                    return NewChild(go, f.Name).gameObject.AddComponent(t);
                return null;
            }
            if (!typeof(Object).IsAssignableFrom(t) && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false))
                return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
            return null;
        }

        static Transform NewChild(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child.transform;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        yield return f;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    yield return f;
        }

        /// <summary>Calls a Unity message (Awake, Start, Update) by name, whatever its access.</summary>
        public static void Send(MonoBehaviour b, string message)
        {
            for (var t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(message, Fields, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        /// <summary>Awake, once, for every component on an active object of the scene, parents first.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (!InScene(go))
                return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                if (!b.awoken && go.activeInHierarchy)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            foreach (var child in go.transform.children.ToArray())
                if (go.activeInHierarchy)
                    AwakeTree(child.gameObject);
        }

        /// <summary>One frame: Start where due, then Update on active components, then coroutines.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            var active = SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList();
            foreach (var b in active.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in active)
                if (b.enabled && b.gameObject.activeInHierarchy)
                    Send(b, "Update");
            foreach (var co in coroutines.ToArray())
                if (!co.done && Time.frameCount >= co.resumeFrame && Time.time >= co.resumeAt - 1e-4f)
                    Step(co);
            coroutines.RemoveAll(co => co.done);
        }

        /// <summary>True while a coroutine or an active tween is still running.</summary>
        public static bool Busy
        {
            get
            {
                return coroutines.Any(co => !co.done) || SceneObjects().Any(go => go.activeInHierarchy
                    && go.components.OfType<UITweener>().Any(t => t.enabled));
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Step(co);
            if (!co.done)
                coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co != null)
                co.done = true;
        }

        /// <summary>Runs a coroutine up to its next wait; a yielded IEnumerator runs to its end first.</summary>
        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                var top = co.stack.Peek();
                if (!top.MoveNext())
                {
                    co.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.resumeFrame = Time.frameCount + 1;
                co.resumeAt = top.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                return;
            }
            co.done = true;
        }

        /// <summary>Stops the coroutines of behaviours whose objects are no longer active or are destroyed.</summary>
        internal static void StopInactiveCoroutines()
        {
            foreach (var co in coroutines)
                if (!co.owner.gameObject.activeInHierarchy || co.owner.gameObject.destroyed)
                    co.done = true;
        }

        /// <summary>Clones an object with its children and components; references inside it point at the copy.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            var copy = CopyTree(original, map);
            copy.transform.parent = parent;
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                foreach (var f in AllFields(c.GetType()))
                    f.SetValue(c, Remap(f.GetValue(c), map));
            if (InScene(copy) && copy.activeInHierarchy)
                AwakeTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name);
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)c.ShallowCopy();
                clone.gameObject = copy;
                if (clone is MonoBehaviour b)
                    b.awoken = b.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (var child in original.transform.children)
                CopyTree(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        public static void Destroy(GameObject go)
        {
            go.transform.parent = null;
            roots.Remove(go);
            foreach (var d in Tree(go))
                d.destroyed = true;
            StopInactiveCoroutines();
        }
    }
}
