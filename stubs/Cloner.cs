// Stand-in for the engine's Instantiate: copies a whole hierarchy, its engine components' settings and
// its scripts' serialized fields, and points references inside the copied hierarchy at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent)
        {
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = Engine.building;
            Engine.building = true;
            GameObject copy;
            try
            {
                copy = CopyObject(go, map);
                copy.name = go.name + "(Clone)";
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                }
                if (parent != null) copy.transform.SetParent(parent, false);
                else copy.transform.position = go.transform.position;
                if (parent == null) copy.transform.rotation = go.transform.rotation;
            }
            finally { Engine.building = wasBuilding; }
            if (!wasBuilding && copy.activeInHierarchy) Engine.ActivateObject(copy);
            return original is GameObject ? (Object)copy : map[original];
        }

        static GameObject CopyObject(GameObject src, Dictionary<Object, Object> map)
        {
            var rect = src.transform is RectTransform;
            var dst = rect ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.SetActiveQuietly(src.activeSelf);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            if (rect)
            {
                var a = (RectTransform)src.transform; var b = (RectTransform)dst.transform;
                b.sizeDelta = a.sizeDelta; b.anchoredPosition = a.anchoredPosition;
            }
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(n);
                if (c is Behaviour b) ((Behaviour)n).SetEnabledQuietly(b.enabled);
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                CopyObject(child.gameObject, map).transform.SetParent(dst.transform, false);
            }
            return dst;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool engine = src.GetType().Assembly == typeof(Cloner).Assembly;
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly && !engine) continue;
                    if (!engine && !Serialized(f)) continue;
                    f.SetValue(dst, engine ? Remap(f.GetValue(src), map) : CopyValue(f.GetValue(src), map));
                }
            }
            if (engine) dst.OnCloned(src);
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object o && map.TryGetValue(o, out mapped)) return mapped;
            return value;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object) return Remap(value, map);
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType)
            {
                var copy = Activator.CreateInstance(type, true);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Fields))
                    {
                        if (Serialized(f)) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
