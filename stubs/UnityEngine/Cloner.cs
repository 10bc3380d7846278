// The engine's part of Instantiate and of a new component's serialized fields, as Unity's serializer does it:
// serialized fields are public or [SerializeField]; [Serializable] classes, lists and arrays are copied, and a
// reference into the cloned hierarchy points at its copy. Not a Unity type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, (Vector3 position, Quaternion rotation)? place)
        {
            if (original is Material material) return new Material(material);
            // Any Object that is not a Material, GameObject or Component throws an
            // InvalidCastException here; Unity's Instantiate also clones ScriptableObjects and
            // other assets.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.Suspend();
            GameObject clone;
            try
            {
                clone = CloneTree(source, null, map);
                clone.name = source.name + "(Clone)";
                clone.transform.localPosition = place.HasValue ? place.Value.position : source.transform.position;
                clone.transform.localRotation = place.HasValue ? place.Value.rotation : source.transform.rotation;
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        CopyFields(from, pair.Value, map);
                        if (from is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
                    }
            }
            finally
            {
                Engine.Resume();
            }
            if (Engine.Waking(clone) && clone.activeInHierarchy) Engine.WakeTree(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.selfActive = source.selfActive;
            map[source] = copy;
            if (source.transform is RectTransform rect)
            {
                copy.components.Remove(copy.transform);
                var newRect = new RectTransform { owner = copy };
                copy.components.Insert(0, newRect);
                typeof(GameObject).GetField("ownTransform", Fields).SetValue(copy, newRect);
            }
            map[source.transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component added = copy.AddComponent(c.GetType());
                map[c] = added;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static List<FieldInfo> SerializedFields(Type type)
        {
            if (cache.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    bool ours = t.Assembly == engine;
                    if (!ours && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!ours && !Serializable(f.FieldType)) continue;
                    list.Add(f);
                }
            cache[type] = list;
            return list;
        }

        static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            // Jagged arrays and nested lists pass this check; Unity's serializer skips such
            // multilevel types.
            if (type.IsArray) return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
            if (type.Assembly == engine) return true;
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && type.Assembly != typeof(object).Assembly;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(Copy(item, map));
                return copy;
            }
            if (value is IDictionary || type.IsPointer) return value;
            // The copy keeps the value's runtime type; Unity's serializer, without
            // [SerializeReference], rebuilds a field as its declared type, so a derived object
            // comes back as the base class.
            object result = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, result, map);
            return result;
        }

        /// <summary>A new component's serialized fields as Unity's serializer leaves them: no null string, list,
        /// array or [Serializable] object.</summary>
        internal static void FillDefaults(object target, int depth)
        {
            // Filling stops after eight levels (depth 0 to 7); Unity's serializer stops at a depth
            // of 10.
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == engine && !(target is Events.UnityEvent)) continue;
                Type type = f.FieldType;
                object value = f.GetValue(target);
                if (value != null || typeof(Object).IsAssignableFrom(type) || type.IsValueType || type == typeof(object) || type.IsInterface || type.IsAbstract) continue;
                if (type == typeof(string)) value = "";
                else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                else
                {
                    value = Activator.CreateInstance(type, true);
                    if (!(value is IList)) FillDefaults(value, depth + 1);
                }
                f.SetValue(target, value);
            }
        }
    }
}
