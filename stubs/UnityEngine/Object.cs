// Stand-in for Unity's Object (stubs/, not Unity's code): a name, null checks that treat a destroyed
// object as null, Instantiate (copies of GameObjects, Components and plain assets), Destroy at the
// end of the frame, DontDestroyOnLoad and FindObjectsOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other is null && destroyed); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static Object Instantiate(Object original) { return Instantiate(original, null); }

        public static Object Instantiate(Object original, Transform parent)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.Clone(go, parent);
            if (original is Component c)
            {
                GameObject copy = Cloner.Clone(c.gameObject, parent);
                int index = c.gameObject.components.IndexOf(c);
                return copy.components[index];
            }
            Object asset = original.ShallowCopy();
            asset.destroyed = false;
            asset.name = original.name + "(Clone)";
            return asset;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        public static void Destroy(Object obj)
        {
            if (obj is null) return;
            Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child marks its root as kept here; Unity keeps only root objects and warns,
            // keeping nothing, when given a child.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.sceneObjects.ToList())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T self) found.Add(self);
                foreach (Component c in go.components)
                {
                    if (c is T t && (!(c is Behaviour b) || b.enabled)) found.Add(t);
                }
            }
            return found.ToArray();
        }
    }
}
