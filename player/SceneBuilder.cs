namespace Seldalia.Player
{
    using global::System;
    using global::System.Reflection;
    using UnityEngine;

    /// <summary>
    /// What the editor does for a scene file: makes GameObjects with their components and sets
    /// their serialized fields, as the inspector would.
    /// </summary>
    public static class SceneBuilder
    {
        /// <summary>A UI object (with a RectTransform) under the parent.</summary>
        public static GameObject UI(string name, Transform parent, params Type[] components)
        {
            var types = new Type[components.Length + 1];
            types[0] = typeof(RectTransform);
            components.CopyTo(types, 1);
            var go = new GameObject(name, types);
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Adds a component and sets its serialized fields from name and value pairs.</summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            T component = go.GetComponent<T>() ?? go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) Set(component, (string)fields[i], fields[i + 1]);
            return component;
        }

        /// <summary>Sets a serialized field (private, inherited, or the backing field of a [field: SerializeField] property).</summary>
        public static void Set(object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    ?? type.GetField("<" + field + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info == null) continue;
                info.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().FullName, field);
        }

        /// <summary>An asset that the scene file references, loaded from the Resources folder.</summary>
        public static T Asset<T>(string path) where T : UnityEngine.Object
        {
            return Resources.Load<T>(path) ?? throw new InvalidOperationException("Missing asset: " + path);
        }
    }
}
