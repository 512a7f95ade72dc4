// Stand-in for UnityEngine.Resources (Unity can't run here): loads from the Resources folder beside the binary.
// Prefabs (GameObject, Transform, components) are templates built by Prefabs; ScriptableObjects are read from
// <path>.json; TextAssets from <path>.csv|.txt|.json|.bytes; other assets are blank placeholders named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        private static readonly string[] textExtensions = { ".csv", ".txt", ".json", ".bytes" };

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>The same asset object for the same path and type each time, as in Unity; null when missing.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (loaded.TryGetValue((path, type), out Object asset) && asset != null) return asset;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject template = Prefabs.Template(path);
                asset = type == typeof(GameObject) ? template : template.GetComponent(type);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = Path.Combine(Root, path + ".json");
                if (!File.Exists(file)) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonConvert.PopulateObject(File.ReadAllText(file), so, new JsonSerializerSettings { ContractResolver = UnityFieldsResolver.Instance });
                so.name = path.Substring(path.LastIndexOf('/') + 1);
                asset = so;
            }
            else if (type == typeof(TextAsset))
            {
                foreach (string extension in textExtensions)
                {
                    string file = Path.Combine(Root, path + extension);
                    if (!File.Exists(file)) continue;
                    asset = new TextAsset(File.ReadAllText(file));
                    asset.name = path.Substring(path.LastIndexOf('/') + 1);
                    break;
                }
                if (asset == null) return null;
            }
            else
            {
                // Sprites, textures, audio clips, materials: nothing to draw or play, a blank object named after the path.
                asset = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? (Object)Activator.CreateInstance(type, true)
                    : (Object)RuntimeHelpers.GetUninitializedObject(type);
                asset.name = path;
            }
            loaded[(path, type)] = asset;
            return asset;
        }

        /// <summary>Newtonsoft contract that also fills private [SerializeField] fields, as Unity's serializer would.</summary>
        private sealed class UnityFieldsResolver : DefaultContractResolver
        {
            internal static readonly UnityFieldsResolver Instance = new UnityFieldsResolver();

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = base.GetSerializableMembers(objectType);
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetCustomAttribute<SerializeField>() != null && !members.Contains(f)) members.Add(f);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo f && f.GetCustomAttribute<SerializeField>() != null)
                {
                    property.Writable = true;
                    property.Readable = true;
                }
                return property;
            }

            // Unity's serializer builds objects without calling a constructor; a class with only a
            // copy constructor (TurnTableAward) is filled the same way here.
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && objectType.GetConstructor(Type.EmptyTypes) == null)
                {
                    contract.CreatorParameters.Clear();
                    contract.OverrideCreator = null;
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                }
                return contract;
            }
        }
    }
}
