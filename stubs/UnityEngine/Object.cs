// Stand-in for UnityEngine.Object (Unity can't run here): names, instance ids, Unity's "destroyed equals null"
// comparison, deferred Destroy, Instantiate (clones a hierarchy, see Cloner) and FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int lastInstanceId;

        private readonly int m_InstanceID = --lastInstanceId;
        private string m_Name = "";

        /// <summary>Set once the object is really destroyed (end of frame); from then on it equals null.</summary>
        internal bool m_Destroyed;

        public string name
        {
            get { return GetNameInternal(); }
            set { SetNameInternal(value); }
        }

        internal virtual string GetNameInternal() { return m_Name; }
        internal virtual void SetNameInternal(string value) { m_Name = value; }

        public int GetInstanceID() { return m_InstanceID; }

        public override int GetHashCode() { return m_InstanceID; }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && m_Destroyed;
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        /// <summary>Destroys the object at the end of the frame (a GameObject with its children and components).</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            PlayerLoop.QueueDestroy(obj);
        }

        /// <summary>Keeps a root object (the root of the given one) through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original);
        }


        /// <summary>The first object of the type on an active GameObject of the scene (hierarchy order), or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in PlayerLoop.FindObjects(type))
            {
                return o;
            }
            return null;
        }

        /// <summary>Every object of the type on an active GameObject of the scene, in hierarchy order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in PlayerLoop.FindObjects(typeof(T)))
            {
                found.Add((T)o);
            }
            return found.ToArray();
        }
    }
}
