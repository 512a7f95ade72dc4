// Part of the UnityEngine stand-in (Unity can't run here): Object.Instantiate. A GameObject hierarchy is cloned
// with new components whose serialized fields are copied, references inside the hierarchy pointing at the clones.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>A clone at the original's world position and rotation, a root of the scene; Awake/OnEnable if active.</summary>
        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serializer.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Clone(source, map);
            clone.name = source.name + "(Clone)";
            clone.transform.m_LocalPosition = source.transform.position;
            clone.transform.m_LocalRotation = source.transform.rotation;
            clone.m_InScene = true;
            PlayerLoop.roots.Add(clone);
            if (clone.IsLive) PlayerLoop.Activated(clone);
            return map[original];
        }

        /// <summary>A copy of the hierarchy outside the scene (a template): no messages are sent to it.</summary>
        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component) Serializer.CopyFields(pair.Key, pair.Value, map);
            }
            return clone;
        }

        /// <summary>New objects (templates, outside the scene) with new components of the same types.</summary>
        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, false);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            map[source.transform] = clone.transform;
            for (int i = 1; i < source.m_Components.Count; i++)
            {
                Component c = (Component)Activator.CreateInstance(source.m_Components[i].GetType(), true);
                c.m_GameObject = clone;
                clone.m_Components.Add(c);
                map[source.m_Components[i]] = c;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                Transform childClone = CloneTree(child.m_GameObject, map).transform;
                childClone.m_Parent = clone.transform;
                clone.transform.m_Children.Add(childClone);
            }
            return clone;
        }
    }
}
