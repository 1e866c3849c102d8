// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): Object, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Every live object, in creation order.</summary>
        internal static readonly List<Object> registry = new List<Object>();
        internal bool destroyed;
        string objectName = "";

        public Object()
        {
            registry.Add(this);
        }

        public string name
        {
            get => Name;
            set => Name = value;
        }

        internal virtual string Name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>False for null and for destroyed objects, as in Unity.</summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Deferred to the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj)
                EngineLoop.pendingDestroy.Add(obj);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            return registry.OfType<T>().Where(o => !o.destroyed && (includeInactive || o switch
            {
                GameObject g => g.activeInHierarchy,
                Component c => c.gameObject.activeInHierarchy,
                _ => true
            })).ToArray();
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        // ---------------------------------------------------------------- cloning

        static Object Clone(Object original, Transform parent)
        {
            if (!original)
                return null;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject || original is Component)
            {
                var srcRoot = original as GameObject ?? ((Component)original).gameObject;
                var root = CloneTree(srcRoot, map);
                foreach (var pair in map)
                    if (pair.Key is Component)
                        CopyFields(pair.Key, pair.Value, map);
                if (parent)
                    root.transform.AttachTo(parent);
                else
                {
                    root.transform.position = srcRoot.transform.position;
                    root.transform.rotation = srcRoot.transform.rotation;
                }
                if (root.activeInHierarchy)
                    root.SyncTree();
                return map[original];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            // The name is copied unchanged, while Unity's Instantiate appends "(Clone)" to it.
            copy.name = original.name;
            CopyFields(original, copy, map);
            return copy;
        }

        /// <summary>New objects and components, no fields copied and no messages sent yet.</summary>
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            // Every clone keeps its source's name, the root included; Unity instead appends
            // "(Clone)" to the name of the instantiated root.
            var go = new GameObject(src.name, src.transform.GetType(), false);
            go.tag = src.tag;
            go.activeSelfField = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
                CloneTree(child.gameObject, map).transform.AttachTo(go.transform);
            return go;
        }

        /// <summary>Copies the fields Unity serializes, declared on the type and its bases.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(flags))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && CanSerialize(f.FieldType))
                        f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
        }

        static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            // Nested containers such as List<int[]> or int[][] pass this recursion and get copied,
            // while Unity's serializer skips fields of nested container types.
            if (t.IsArray)
                return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            if (t.IsGenericType)
                return t.GetGenericTypeDefinition() == typeof(List<>) && CanSerialize(t.GetGenericArguments()[0]);
            bool serializable = t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
            if (t.IsValueType)
                return t.Assembly == typeof(Object).Assembly || serializable;
            return serializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null list, array or serializable class stays null in the copy; Unity's
                // serializer would give such a field an empty list or array or a new instance.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var clone) ? clone : o;
                case string:
                case ValueType:
                    return value;
                case Array array:
                {
                    var elementType = type.GetElementType();
                    var copy = Array.CreateInstance(elementType, array.Length);
                    for (int i = 0; i < array.Length; i++)
                        copy.SetValue(CopyValue(array.GetValue(i), elementType, map), i);
                    return copy;
                }
                case IList list:
                {
                    var elementType = type.GetGenericArguments()[0];
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var e in list)
                        copy.Add(CopyValue(e, elementType, map));
                    return copy;
                }
                default:
                {
                    var copy = Activator.CreateInstance(value.GetType(), true);
                    CopyFields(value, copy, map);
                    return copy;
                }
            }
        }
    }
}
