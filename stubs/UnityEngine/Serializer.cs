// Part of the UnityEngine stand-in (Unity can't run here): which fields Unity serializes, the editor wiring
// that stands in for the inspector's references, and the copying that Instantiate does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>The serialized fields: public or [SerializeField], not static, readonly or [NonSerialized]; base classes first.</summary>
        internal static List<FieldInfo> Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out List<FieldInfo> fields)) return fields;
            fields = new List<FieldInfo>();
            if (type.BaseType != null && type.BaseType != typeof(object)) fields.AddRange(Fields(type.BaseType));
            foreach (FieldInfo f in type.GetFields(Declared))
            {
                if (f.IsInitOnly || f.IsLiteral || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                fields.Add(f);
            }
            fieldCache[type] = fields;
            return fields;
        }

        internal static bool IsUnityNull(object value)
        {
            return value == null || value is Object o && o == null;
        }

        /// <summary>Whether the type derives from the game's MonoSingletonBase&lt;T&gt; (written in src).</summary>
        internal static bool IsMonoSingleton(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition().Name == "MonoSingletonBase`1") return true;
            }
            return false;
        }

        // ---------------------------------------------------------------- editor wiring

        /// <summary>Types whose wiring is under way, so that types referring to each other don't wire forever.</summary>
        private static readonly List<Type> underway = new List<Type>();

        /// <summary>
        /// Gives each serialized field shown in the inspector and still null whose type is GameObject, Transform/RectTransform or a concrete
        /// component type a blank child object named after the field (never for MonoSingletonBase types).
        /// </summary>
        internal static void Wire(Component component, List<string> keepNull = null)
        {
            Type type = component.GetType();
            underway.Add(type);
            try
            {
                foreach (FieldInfo f in Fields(type))
                {
                    Type ft = f.FieldType;
                    bool isGameObject = ft == typeof(GameObject);
                    if (!isGameObject && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || IsMonoSingleton(ft) || underway.Contains(ft))) continue;
                    // A field hidden from the inspector holds no reference the editor could set.
                    if (f.GetCustomAttribute<HideInInspector>() != null) continue;
                    if (!IsUnityNull(f.GetValue(component)) || (keepNull != null && keepNull.Contains(f.Name))) continue;
                    GameObject child = new GameObject(f.Name, false);
                    child.transform.SetParent(component.transform, false);
                    if (isGameObject) f.SetValue(component, child);
                    else if (typeof(Transform).IsAssignableFrom(ft)) f.SetValue(component, child.transform);
                    else f.SetValue(component, child.AddComponent(ft));
                }
            }
            finally
            {
                underway.RemoveAt(underway.Count - 1);
            }
        }

        // ---------------------------------------------------------------- copying (Instantiate)

        private static readonly object Skip = new object();

        /// <summary>Copies the serialized fields; references to objects in map are replaced by their clones.</summary>
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                object value = CopyValue(f.GetValue(source), f.FieldType, map, depth);
                if (value != Skip) f.SetValue(target, value);
            }
        }

        private static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object clone) ? clone : o;
            Type type = value.GetType();
            if (type.IsValueType || value is string) return value;
            if (depth > 10) return Skip;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element = CopyValue(array.GetValue(i), type.GetElementType(), map, depth + 1);
                    if (element != Skip) copy.SetValue(element, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    object item = CopyValue(element, type.GetGenericArguments()[0], map, depth + 1);
                    list.Add(item == Skip ? null : item);
                }
                return list;
            }
            if (type.GetCustomAttribute<SerializableAttribute>() != null && !typeof(IEnumerable).IsAssignableFrom(type))
            {
                object copy = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }
}
