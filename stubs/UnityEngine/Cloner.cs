// Part of the Unity stand-in (stubs/, not Unity's code): Instantiate's copy of a GameObject hierarchy.
// Each component is made new and gets the original's serialized fields; references into the copied
// hierarchy, also Button listeners on its components, point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            Transform t = copy.transform;
            Vector3 pos = t.localPosition;
            Quaternion rot = t.localRotation;
            Vector3 scale = t.localScale;
            t.SetParent(parent, false);
            t.localPosition = pos;
            t.localRotation = rot;
            t.localScale = scale;
            foreach (GameObject g in Engine.Subtree(copy)) Engine.sceneObjects.Add(g);
            Engine.Wake(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<object, object> map)
        {
            Transform fromT = original.transform;
            Transform toT = (Transform)Activator.CreateInstance(fromT.GetType(), true);
            GameObject copy = new GameObject(original.name, toT);
            copy.tag = original.tag;
            copy.layer = original.layer;
            if (!original.activeSelf) copy.SetActive(false);
            toT.localPosition = fromT.localPosition;
            toT.localRotation = fromT.localRotation;
            toT.localScale = fromT.localScale;
            map[original] = copy;
            map[fromT] = toT;
            foreach (Component c in original.components.Skip(1))
            {
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(made);
                map[c] = made;
            }
            foreach (Transform child in fromT.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(toT, false);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool stub = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!stub && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Map(f.GetValue(from), map));
                }
            }
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object && map.TryGetValue(value, out object copy)) return copy;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(Map(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) result.Add(Map(item, map));
                return result;
            }
            if (value is UnityEvent ev)
            {
                UnityEvent result = (UnityEvent)Activator.CreateInstance(value.GetType());
                // Listeners added through AddListener are carried over to the copy here, while
                // Unity's Instantiate copies only the event's persistent listeners and not those
                // added at run time.
                foreach (UnityAction call in ev.listeners)
                {
                    if (call.Target != null && map.TryGetValue(call.Target, out object target))
                        result.listeners.Add((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method));
                    else result.listeners.Add(call);
                }
                return result;
            }
            // Any other reference is shared by original and copy here, such as an instance of a
            // plain class or a Dictionary. Unity copies a [Serializable] class by value and leaves
            // a field of a type it cannot serialize as the new component set it.
            return value;
        }
    }
}
