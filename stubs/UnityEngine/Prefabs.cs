// Part of the UnityEngine stand-in (Unity can't run here): the prefabs that Resources.Load gives. A prefab is a
// template hierarchy outside the scene, built from its description Resources/<path>.json when there is one, else a
// GameObject named after the path carrying the MonoBehaviour of that name. A description is an object tree:
// "name", "active", "tag", "layer", "position", "rotation", "scale", "prefab" (another description to copy),
// "components" ({"type", "fields"}) and "children". Field values are plain JSON, "@path" for an object below the
// root, a plain path for another resource, and for a UnityEvent (a Button's "onClick") the list of calls the
// editor wires: {"target": "@path", "method": "Type.Method", "argument": an int or a string, optional}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Prefabs
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        private static Dictionary<string, Type> typesByName;

        /// <summary>
        /// An engine object type of the game by name: the global namespace first, then the stand-ins' namespaces
        /// (UnityEngine, UI, TMPro, PathologicalGames...); a full name ("PathologicalGames.SpawnPool") works too.
        /// </summary>
        internal static Type FindType(string name)
        {
            if (typesByName == null)
            {
                typesByName = new Dictionary<string, Type>();
                foreach (Type t in typeof(Prefabs).Assembly.GetTypes())
                {
                    if (t.IsNested || t.IsGenericTypeDefinition || !typeof(Object).IsAssignableFrom(t)) continue;
                    if (t.Namespace == null) typesByName[t.Name] = t;
                    else typesByName.TryAdd(t.Name, t);
                    typesByName[t.FullName] = t;
                }
            }
            return typesByName.TryGetValue(name, out Type type) ? type : null;
        }

        internal static GameObject Template(string path)
        {
            if (templates.TryGetValue(path, out GameObject template) && template != null) return template;
            string file = Path.Combine(Resources.Root, path + ".json");
            string lastName = path.Substring(path.LastIndexOf('/') + 1);
            // Unity's Resources.Load gives null when no prefab exists at a path; here a path
            // without a description still gives a template, a bare GameObject named after the last
            // path segment that carries a MonoBehaviour only when a game type of that name exists.
            if (File.Exists(file))
            {
                template = Build(JObject.Parse(File.ReadAllText(file)), lastName);
            }
            else
            {
                template = new GameObject(lastName, false);
                Type type = FindType(lastName);
                if (type != null && typeof(MonoBehaviour).IsAssignableFrom(type)) template.AddComponent(type);
            }
            templates[path] = template;
            return template;
        }

        /// <summary>Objects and components first, then the fields the description gives ("@path" below this root), then wiring.</summary>
        private static GameObject Build(JObject description, string defaultName)
        {
            List<(Component component, JObject fields)> pending = new List<(Component, JObject)>();
            GameObject root = CreateTree(description, defaultName, null, pending);
            foreach ((Component component, JObject fields) in pending)
            {
                if (fields != null) SetMembers(component, fields, root);
            }
            foreach ((Component component, JObject fields) in pending)
            {
                // A field the description sets to null stays empty, as an unassigned inspector slot.
                Serializer.Wire(component, fields?.Properties().Where(p => p.Value.Type == JTokenType.Null).Select(p => p.Name).ToList());
            }
            return root;
        }

        private static GameObject CreateTree(JObject d, string defaultName, Transform parent, List<(Component, JObject)> pending)
        {
            string name = (string)d["name"] ?? defaultName;
            GameObject go;
            string prefab = (string)d["prefab"];
            if (prefab != null)
            {
                go = Cloner.Clone(Template(prefab), new Dictionary<Object, Object>());
                go.name = name;
            }
            else
            {
                go = new GameObject(name, false);
            }
            if (parent != null) go.transform.SetParent(parent, false);
            if (d["active"] != null) go.m_ActiveSelf = (bool)d["active"];
            if (d["tag"] != null) go.tag = (string)d["tag"];
            if (d["layer"] != null) go.layer = d["layer"].Type == JTokenType.String ? LayerMask.NameToLayer((string)d["layer"]) : (int)d["layer"];
            if (d["position"] != null) go.transform.localPosition = (Vector3)Convert(d["position"], typeof(Vector3), null, go);
            if (d["rotation"] != null) go.transform.localEulerAngles = (Vector3)Convert(d["rotation"], typeof(Vector3), null, go);
            if (d["scale"] != null) go.transform.localScale = (Vector3)Convert(d["scale"], typeof(Vector3), null, go);

            if (prefab == null)
            {
                JArray components = d["components"] as JArray;
                if (components == null)
                {
                    Type own = FindType(name);
                    components = own != null && typeof(MonoBehaviour).IsAssignableFrom(own) ? new JArray(new JObject { ["type"] = name }) : new JArray();
                }
                foreach (JObject c in components)
                {
                    string typeName = (string)c["type"];
                    Type type = FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError("Prefab " + name + ": no component type " + typeName);
                        continue;
                    }
                    Component component = go.GetComponent(type) ?? go.AttachComponent(type);
                    pending.Add((component, c["fields"] as JObject));
                }
            }

            if (d["children"] is JArray children)
            {
                foreach (JObject child in children)
                {
                    CreateTree(child, "GameObject", go.transform, pending);
                }
            }
            return go;
        }

        /// <summary>Sets fields (or settable properties) by name from the description's values.</summary>
        private static void SetMembers(object target, JObject values, GameObject root)
        {
            foreach (JProperty p in values.Properties())
            {
                FieldInfo field = null;
                // Unity's serializer fills only public fields and private fields marked
                // [SerializeField]; this loop takes any instance field of that name, private ones
                // included, from the most derived class upward, so a description can set a field
                // that Unity would never load.
                for (Type t = target.GetType(); t != null && field == null; t = t.BaseType)
                {
                    field = t.GetField(p.Name, Members | BindingFlags.DeclaredOnly);
                }
                if (field != null)
                {
                    field.SetValue(target, Convert(p.Value, field.FieldType, field.GetValue(target), root));
                    continue;
                }
                // Unity's serializer never sets properties; this stub also writes a settable
                // property when no field has the name, and passes the property's current value as
                // the existing object to fill when it can be read.
                PropertyInfo property = target.GetType().GetProperty(p.Name, Members);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, Convert(p.Value, property.PropertyType, property.CanRead ? property.GetValue(target) : null, root));
                    continue;
                }
                Debug.LogError("Prefab " + root.name + ": " + target.GetType().Name + " has no field " + p.Name);
            }
        }

        /// <summary>An editor-wired call: the component of the method's type on the target object, the method, its argument.</summary>
        private static PersistentCall PersistentCall(JObject d, GameObject root)
        {
            string method = (string)d["method"];
            int dot = method.LastIndexOf('.');
            Type type = FindType(method.Substring(0, dot));
            GameObject go = (GameObject)Convert(d["target"], typeof(GameObject), null, root);
            Component target = go == null || type == null ? null : go.GetComponent(type);
            if (target == null) Debug.LogError("Prefab " + root.name + ": no " + method + " at " + d["target"]);
            JToken argument = d["argument"];
            return new PersistentCall
            {
                target = target,
                methodName = method.Substring(dot + 1),
                argument = argument == null ? null : argument.Type == JTokenType.Integer ? (object)(int)argument : (string)argument
            };
        }

        private static float F(JToken array, int i, float missing)
        {
            return i < ((JArray)array).Count ? (float)array[i] : missing;
        }

        /// <summary>A description value as a value of the type ("@path" for objects below the root, a plain path for another resource).</summary>
        private static object Convert(JToken token, Type type, object existing, GameObject root)
        {
            if (token.Type == JTokenType.Null) return null;
            if (typeof(Object).IsAssignableFrom(type) && token.Type == JTokenType.String)
            {
                string s = (string)token;
                if (!s.StartsWith("@")) return Resources.Load(s, type);
                Transform found = s.Length == 1 ? root.transform : root.transform.Find(s.Substring(1));
                if (found == null)
                {
                    Debug.LogError("Prefab " + root.name + ": nothing at " + s);
                    return null;
                }
                if (type == typeof(GameObject)) return found.gameObject;
                if (typeof(Transform).IsAssignableFrom(type)) return found;
                return found.gameObject.GetComponent(type);
            }
            if (typeof(UnityEventBase).IsAssignableFrom(type) && token is JArray calls)
            {
                UnityEventBase unityEvent = (UnityEventBase)(existing ?? Activator.CreateInstance(type, true));
                foreach (JObject call in calls)
                {
                    unityEvent.PersistentCalls.Add(PersistentCall(call, root));
                }
                return unityEvent;
            }
            if (token is JArray a)
            {
                if (type == typeof(Vector2)) return new Vector2(F(a, 0, 0f), F(a, 1, 0f));
                if (type == typeof(Vector3)) return new Vector3(F(a, 0, 0f), F(a, 1, 0f), F(a, 2, 0f));
                if (type == typeof(Vector4)) return new Vector4(F(a, 0, 0f), F(a, 1, 0f), F(a, 2, 0f), F(a, 3, 0f));
                if (type == typeof(Color)) return new Color(F(a, 0, 0f), F(a, 1, 0f), F(a, 2, 0f), F(a, 3, 1f));
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(type.GetElementType(), a.Count);
                    for (int i = 0; i < a.Count; i++)
                    {
                        array.SetValue(Convert(a[i], type.GetElementType(), null, root), i);
                    }
                    return array;
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList list = (IList)Activator.CreateInstance(type);
                    foreach (JToken item in a)
                    {
                        list.Add(Convert(item, type.GetGenericArguments()[0], null, root));
                    }
                    return list;
                }
            }
            if (type.IsEnum)
            {
                return token.Type == JTokenType.String ? Enum.Parse(type, (string)token) : Enum.ToObject(type, (int)token);
            }
            if (token is JObject o && type.IsClass && !typeof(IDictionary).IsAssignableFrom(type) && !typeof(Object).IsAssignableFrom(type))
            {
                object instance = existing ?? Activator.CreateInstance(type, true);
                SetMembers(instance, o, root);
                return instance;
            }
            return token.ToObject(type);
        }
    }
}
