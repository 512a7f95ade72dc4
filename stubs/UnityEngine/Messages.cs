// Part of the UnityEngine stand-in (Unity can't run here): sends the MonoBehaviour messages by reflection,
// as Unity does (private or public, declared on the script or a base class), and logs what they throw.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The most derived instance method of that name (any visibility), or null.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            cache[(type, name)] = found;
            return found;
        }

        /// <summary>Sends a message if the script has it; a returned IEnumerator runs as a coroutine (e.g. IEnumerator Start).</summary>
        internal static void Send(MonoBehaviour target, string name, object arg = null)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null) return;
            object result = Call(target, method, method.GetParameters().Length == 0 ? null : new[] { arg });
            if (result is IEnumerator routine && target.m_GameObject.IsLive) target.StartCoroutine(routine);
        }

        /// <summary>Invokes a method; an exception it throws is printed as Unity's console would and swallowed.</summary>
        internal static object Call(object target, MethodBase method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
