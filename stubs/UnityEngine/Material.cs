// Stand-in for UnityEngine.Material and UnityEngine.Shader (Unity can't run here): no shader runs;
// materials keep the properties set on them, and Shader keeps the global keywords and values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        /// <summary>A blank material (what a placeholder material asset is).</summary>
        public Material()
        {
        }

        /// <summary>A copy of source with its name and property values.</summary>
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            vectors = new Dictionary<string, Vector4>(source.vectors);
        }

        /// <summary>The value set under name, or 0 when none was set.</summary>
        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            vectors[name] = value;
        }
    }

    public class Shader : Object
    {
        private static readonly HashSet<string> keywords = new HashSet<string>();
        private static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();
        private static readonly Dictionary<string, Color> globalColors = new Dictionary<string, Color>();
        private static readonly Dictionary<string, Vector4> globalVectors = new Dictionary<string, Vector4>();

        public static void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public static void DisableKeyword(string keyword)
        {
            keywords.Remove(keyword);
        }

        public static void SetGlobalFloat(string name, float value)
        {
            globalFloats[name] = value;
        }

        public static void SetGlobalColor(string name, Color value)
        {
            globalColors[name] = value;
        }

        public static void SetGlobalVector(string name, Vector4 value)
        {
            globalVectors[name] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            float value;
            return globalFloats.TryGetValue(name, out value) ? value : 0f;
        }

        public static Vector4 GetGlobalVector(string name)
        {
            Vector4 value;
            return globalVectors.TryGetValue(name, out value) ? value : Vector4.zero;
        }
    }
}
