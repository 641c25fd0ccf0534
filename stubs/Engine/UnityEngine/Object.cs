// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform. A destroyed object compares equal to null; the life
// cycle messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) are found by reflection and
// run by the frame loop in Engine.cs; scene and prefab data are played by blank placeholders.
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

        public string name { get { return objectName ?? ""; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { if (obj) Engine.ScheduleDestroy(obj, t); }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            // The instantiateInWorldSpace flag is ignored, so the copy always keeps the original's
            // local values under the new parent, whereas Unity keeps its world position when the
            // flag is true.
            if (original is GameObject go) return (T)(Object)Cloner.Clone(go, parent);
            if (original is Component c)
            {
                var copy = Cloner.Clone(c.gameObject, parent);
                return (T)(Object)copy.GetComponent(c.GetType());
            }
            // Any other object comes back as a fresh instance of its type with only the name
            // copied, unlike Unity, which copies its serialized data.
            var asset = (Object)Activator.CreateInstance(original.GetType());
            asset.name = original.name + "(Clone)";
            return (T)asset;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components) if (!c.destroyed && c is T t) return t;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;
        internal bool isPlaceholder;
        readonly RectTransform rectTransform;

        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object carries a RectTransform here, while in Unity a plain GameObject has a
            // Transform.
            rectTransform = new RectTransform();
            rectTransform.gameObject = this;
            components.Add(rectTransform);
            Engine.Register(this);
        }

        public Transform transform { get { return rectTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !activeSelfFlag) return false;
                var p = rectTransform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return rectTransform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                // Unset serialized references are filled with placeholders when the component is
                // added, whereas Unity leaves them null.
                Placeholders.Fill(mb);
                Engine.Added(mb);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // A placeholder object adds and returns a missing component instead of giving null as
            // Unity does.
            if (isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(type);
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Subtree())
            {
                if (!includeInactive && !go.activeInHierarchy && go != this) continue;
                foreach (var c in go.components) if (!c.destroyed && c is T t) return t;
            }
            if (isPlaceholder && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract) return (T)(object)AddComponent(typeof(T));
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            foreach (var go in Subtree())
            {
                if (!includeInactive && !go.activeInHierarchy && go != this) continue;
                foreach (var c in go.components) if (!c.destroyed && c is T t) found.Add(t);
            }
            // A placeholder asked for the components of a script's type in its children has as many blank children carrying one as an array has elements.
            if (found.Count == 0 && isPlaceholder && typeof(MonoBehaviour).IsAssignableFrom(typeof(T)) && typeof(T) != typeof(MonoBehaviour) && !typeof(T).IsAbstract)
            {
                for (int i = 0; i < Placeholders.ArrayLength; i++)
                {
                    var child = new GameObject(typeof(T).Name + i) { isPlaceholder = true };
                    child.transform.SetParent(transform, false);
                    found.Add((T)(object)child.AddComponent(typeof(T)));
                }
            }
            return found.ToArray();
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in rectTransform.children.ToArray())
                foreach (var go in child.gameObject.Subtree()) yield return go;
        }

        /// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go.name == name) return go;
                if (name.Contains('/') && PathOf(go.transform).EndsWith("/" + name.TrimStart('/'))) return go;
            }
            return null;
        }

        static string PathOf(Transform t) { return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name; }
    }

    public class Component : Object
    {
        GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

        public T GetComponentInParent<T>()
        {
            // Inactive objects on the way up are searched too, unlike Unity, which by default
            // returns only components on active objects.
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components) if (!c.destroyed && c is T found) return found;
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }

    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Messages.Find(GetType(), methodName);
            return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine, null, null); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, null, routine, null); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutine(this, null, null, methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutine(this, null, null, null); }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, -1f); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            var world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            // Only the world position is kept, and rotation and scale are not adjusted as Unity
            // would adjust them.
            if (worldPositionStays) position = world;
            Engine.Refresh(gameObject);
        }

        public Vector3 position
        {
            // World position is the sum of the parents' local positions, ignoring their rotation
            // and scale, unlike Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                Transform child = current.children.FirstOrDefault(c => !c.destroyed && c.name == part);
                // A placeholder has the parts its prefab would have: a blank child of the name asked for.
                if (child == null && current.gameObject.isPlaceholder)
                {
                    child = new GameObject(part) { isPlaceholder = true }.transform;
                    child.SetParent(current, false);
                }
                if (child == null) return null;
                current = child;
            }
            return current;
        }

        public void SetAsLastSibling() { Move(parentTransform == null ? 0 : parentTransform.children.Count - 1); }

        void Move(int index)
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Max(0, Math.Min(index, parentTransform.children.Count)), this);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public new string name { get { return gameObject.name; } set { gameObject.name = value; } }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// anchoredPosition is just the local position, with no regard for anchors or pivot as in
        /// Unity.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size);
        }
    }

    /// <summary>Instantiate: clones an object with its children and components, remapping references inside the copy.</summary>
    static class Cloner
    {
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map, true);
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            var active = copy.activeSelfFlag;
            copy.activeSelfFlag = false;
            copy.transform.SetParent(parent, false);
            copy.activeSelfFlag = active;
            foreach (var mb in copy.GetComponentsInChildren<MonoBehaviour>(true)) Engine.Added(mb, false);
            Engine.Refresh(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, bool root)
        {
            var go = new GameObject(root ? src.name + "(Clone)" : src.name);
            go.isPlaceholder = src.isPlaceholder;
            go.activeSelfFlag = src.activeSelfFlag;
            go.layer = src.layer;
            map[src] = go;
            var st = (RectTransform)src.transform;
            var dt = (RectTransform)go.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            dt.sizeDelta = st.sizeDelta; dt.offsetMin = st.offsetMin; dt.offsetMax = st.offsetMax;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                nc.name = go.name;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in st.children)
            {
                var cg = CopyTree(child.gameObject, map, false);
                cg.transform.parentTransform = dt;
                dt.children.Add(cg.transform);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly) continue;
                    // Every non-readonly field, private or public, is copied, and a List or any
                    // other reference except an Object array is shared with the original, whereas
                    // Unity copies only serialized data and gives the copy its own lists.
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return o != null && map.TryGetValue(o, out var m) ? m : value;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }
    }

    /// <summary>
    /// Plays the part of scene and prefab data: each serialized field of an engine object type that
    /// is null when a component is added gets a blank placeholder, and each such array gets
    /// ArrayLength blank elements (an array that the script sized itself keeps its length and has
    /// its empty elements filled), as is each such List that the script's code does not add to itself.
    /// A field whose name says it holds a prefab gets an object that is
    /// not in the scene (an asset), as a prefab is.
    /// </summary>
    public static class Placeholders
    {
        public const int ArrayLength = 16;
        /// <summary>The name of the blank parent that each scene placeholder sits in.</summary>
        public const string SlotName = "";
        const int MaxDepth = 4;
        [ThreadStatic] static List<Type> filling;
        [ThreadStatic] static List<MonoBehaviour> owners;

        internal static void Fill(MonoBehaviour owner)
        {
            filling = filling ?? new List<Type>();
            owners = owners ?? new List<MonoBehaviour>();
            if (filling.Count >= MaxDepth || filling.Contains(owner.GetType())) return;
            filling.Add(owner.GetType());
            owners.Add(owner);
            try
            {
                for (var t = owner.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (f.GetCustomAttribute<HideInInspector>() != null) continue;
                        var ft = f.FieldType;
                        if (typeof(Object).IsAssignableFrom(ft))
                        {
                            if ((Object)f.GetValue(owner) == null) f.SetValue(owner, Make(ft, f.Name, owner));
                        }
                        else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                        {
                            var et = ft.GetElementType();
                            var arr = (Array)f.GetValue(owner) ?? Array.CreateInstance(et, ArrayLength);
                            for (int i = 0; i < arr.Length; i++)
                                if ((Object)arr.GetValue(i) == null) arr.SetValue(Make(et, f.Name + i, owner), i);
                            f.SetValue(owner, arr);
                        }
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]) && !AddsTo(t, ft))
                        {
                            var list = (IList)f.GetValue(owner) ?? (IList)Activator.CreateInstance(ft);
                            for (int i = list.Count; i < ArrayLength; i++) list.Add(Make(ft.GetGenericArguments()[0], f.Name + i, owner));
                            f.SetValue(owner, list);
                        }
                    }
                }
            }
            finally { filling.Remove(owner.GetType()); owners.Remove(owner); }
        }

        /// <summary>Whether the script's own code adds to a list of this type: its rows come at run time, not from scene data.</summary>
        static bool AddsTo(Type script, Type listType)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var type in script.GetNestedTypes(BindingFlags.NonPublic).Append(script))
                foreach (var m in type.GetMethods(all))
                {
                    byte[] il = m.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
                    for (int i = 0; i + 4 < il.Length; i++)
                    {
                        if (il[i] != 0x6F) continue; // callvirt
                        try
                        {
                            MethodBase called = script.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1));
                            if (called.Name == "Add" && called.DeclaringType == listType) return true;
                        }
                        catch (Exception e) when (e is ArgumentException || e is BadImageFormatException) { }
                    }
                }
            return false;
        }

        static Object Make(Type type, string name, MonoBehaviour owner)
        {
            if (type.IsAbstract || type == typeof(Object)) return null;
            // A field of the type of an object being filled refers back to it, as a prefab's part does to its owner.
            if (filling.Contains(type)) return owners[filling.IndexOf(type)];
            // So does a field of a type that an object around the owner carries (a list row's field of its list).
            for (var parent = owner.transform.parent; parent != null; parent = parent.parent)
                foreach (var c in parent.gameObject.components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            bool asset = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, asset) { isPlaceholder = true };
                if (!asset)
                {
                    // A scene object sits in a blank slot of its own, so that code that reaches its
                    // parent (as scripts do for the item frame around an icon) reaches the slot.
                    var slot = new GameObject(SlotName) { isPlaceholder = true };
                    slot.transform.SetParent(owner.transform, false);
                    go.transform.SetParent(slot.transform, false);
                }
                if (type == typeof(GameObject)) return go;
                return go.AddComponent(type);
            }
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }
}
