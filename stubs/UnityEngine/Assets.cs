// A stand-in for the Unity engine: Resources over JSON files (Resources/<path>.json) and
// Instantiate's copying of serialised fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static Dictionary<string, string> files;
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static string Key(string path) => path.Replace('\\', '/').Trim('/').ToLowerInvariant();

        static Dictionary<string, string> Files()
        {
            if (files == null)
            {
                var root = Path.Combine(Application.dataPath, "Resources");
                files = new Dictionary<string, string>();
                if (Directory.Exists(root))
                {
                    foreach (var file in Directory.GetFiles(root, "*.json", SearchOption.AllDirectories))
                    {
                        var relative = Path.GetRelativePath(root, file);
                        files[Key(relative.Substring(0, relative.Length - ".json".Length))] = file;
                    }
                }
            }
            return files;
        }

        /// <summary>
        /// The asset fitted to T: the asset itself, or that component of a prefab.
        /// </summary>
        static T Fit<T>(Object asset) where T : Object => (T)Fit(asset, typeof(T));

        static Object Fit(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (asset is GameObject gameObject && typeof(Component).IsAssignableFrom(type))
            {
                return gameObject.GetComponent(type);
            }
            if (asset is Component component && type == typeof(GameObject))
            {
                return component.gameObject;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object => Fit<T>(LoadAsset(path));

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var folder = Key(path) + "/";
            return Files().Keys.Where(k => k.StartsWith(folder)).OrderBy(k => k)
                .Select(k => Fit<T>(LoadAsset(k))).Where(a => a != null).ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The request is finished at once, with isDone true and the asset already loaded,
            // unlike Unity, where an asynchronous load completes over later frames.
            return new ResourceRequest { asset = Load<T>(path), isDone = true };
        }

        /// <summary>
        /// Unloads nothing and returns an operation that is already done, unlike Unity, which frees
        /// assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

        internal static void UnloadAll() => loaded.Clear();

        static Object LoadAsset(string path)
        {
            var key = Key(path);
            if (loaded.TryGetValue(key, out var asset))
            {
                return asset;
            }
            if (!Files().TryGetValue(key, out var file))
            {
                return null;
            }
            var json = JsonNode.Parse(File.ReadAllText(file)).AsObject();
            var fileName = Path.GetFileNameWithoutExtension(file);
            if (json["type"] != null)
            {
                asset = (Object)Activator.CreateInstance(FindType((string)json["type"]), true);
                asset.name = fileName;
                loaded[key] = asset;
                SetFields(asset, json, null);
                return asset;
            }
            var fields = new List<(Component, JsonObject)>();
            var root = BuildObject(json, null, fields);
            root.name = (string)json["name"] ?? fileName;
            loaded[key] = root;
            foreach (var (component, componentJson) in fields)
            {
                SetFields(component, componentJson, root);
            }
            return root;
        }

        static GameObject BuildObject(JsonObject json, Transform parent, List<(Component, JsonObject)> fields)
        {
            var gameObject = new GameObject((string)json["name"] ?? "GameObject", true);
            gameObject.layer = (int?)json["layer"] ?? 0;
            gameObject.SetActive((bool?)json["active"] ?? true);
            var transform = gameObject.transform;
            transform.SetParent(parent, false);
            transform.localPosition = json["position"] == null ? Vector3.zero : (Vector3)Convert(json["position"], typeof(Vector3), null);
            transform.rotation = json["rotation"] == null ? Quaternion.identity : Quaternion.Euler((Vector3)Convert(json["rotation"], typeof(Vector3), null));
            transform.localScale = json["scale"] == null ? Vector3.one : (Vector3)Convert(json["scale"], typeof(Vector3), null);
            foreach (var node in json["components"]?.AsArray() ?? new JsonArray())
            {
                var componentJson = node.AsObject();
                var component = (Component)Activator.CreateInstance(FindType((string)componentJson["type"]), true);
                gameObject.Attach(component);
                fields.Add((component, componentJson));
            }
            foreach (var child in json["children"]?.AsArray() ?? new JsonArray())
            {
                BuildObject(child.AsObject(), transform, fields);
            }
            return gameObject;
        }

        static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out var type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == name && typeof(Object).IsAssignableFrom(t))
                    ?? throw new InvalidDataException($"no asset type {name}");
                types[name] = type;
            }
            return type;
        }

        /// <summary>
        /// Sets each field by its name: public or [SerializeField], in base classes too; else a
        /// property with a setter.
        /// </summary>
        static void SetFields(object target, JsonObject json, GameObject root)
        {
            foreach (var (name, node) in json)
            {
                if (name == "type")
                {
                    continue;
                }
                var field = Cloner.SerialisedFields(target.GetType()).FirstOrDefault(f => f.Name == name);
                if (field != null)
                {
                    field.SetValue(target, Convert(node, field.FieldType, root));
                    continue;
                }
                var property = target.GetType().GetProperty(name) ?? throw new InvalidDataException($"{target.GetType().Name} has no field {name}");
                property.SetValue(target, Convert(node, property.PropertyType, root));
            }
        }

        static object Convert(JsonNode node, Type type, GameObject root)
        {
            if (node == null)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return (string)node;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, (string)node);
            }
            if (type.IsPrimitive)
            {
                return type == typeof(bool) ? (bool)node : System.Convert.ChangeType((double)node, type);
            }
            if (type == typeof(Vector3) || type == typeof(Vector2))
            {
                var v = new Vector3((float?)node["x"] ?? 0, (float?)node["y"] ?? 0, (float?)node["z"] ?? 0);
                return type == typeof(Vector2) ? (object)new Vector2(v.x, v.y) : v;
            }
            if (type == typeof(Color))
            {
                return new Color((float?)node["r"] ?? 0, (float?)node["g"] ?? 0, (float?)node["b"] ?? 0, (float?)node["a"] ?? 1);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Fit(Reference((string)node, root), type);
            }
            if (type.IsArray || Cloner.IsList(type))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = node.AsArray().Select(n => Convert(n, elementType, root)).ToArray();
                var array = Array.CreateInstance(elementType, items.Length);
                Array.Copy(items, array, items.Length);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            var value = Activator.CreateInstance(type, true);
            SetFields(value, node.AsObject(), root);
            return value;
        }

        /// <summary>
        /// "#" is the prefab's root, "#A/B" a descendant by name, anything else a Resources path.
        /// </summary>
        static Object Reference(string text, GameObject root)
        {
            if (!text.StartsWith("#"))
            {
                return LoadAsset(text);
            }
            var current = root;
            foreach (var part in text.Substring(1).Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                current = Engine.Tree(current).FirstOrDefault(g => g != current && g.name == part)
                    ?? throw new InvalidDataException($"{root.name} has no {text}");
            }
            return current;
        }
    }

    /// <summary>
    /// Instantiate as Unity does it: the whole hierarchy, each component a new instance with only
    /// its serialised fields copied, and references inside the copy pointing at their copies.
    /// </summary>
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> serialised = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsSerialisable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Quaternion) || type == typeof(Color))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerialisable(type.GetElementType());
            }
            if (IsList(type))
            {
                return IsSerialisable(type.GetGenericArguments()[0]);
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && !type.IsAbstract
                && !typeof(Delegate).IsAssignableFrom(type) && type.Namespace?.StartsWith("System") != true;
        }

        internal static FieldInfo[] SerialisedFields(Type type)
        {
            if (!serialised.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerialisable(f.FieldType)));
                }
                fields = list.ToArray();
                serialised[type] = fields;
            }
            return fields;
        }

        internal static Object Clone(Object original, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject || !(original is GameObject || original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var source = original is Component component ? component.gameObject : (GameObject)original;
            var root = CopyTree(source, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
                root.transform.localPosition = source.transform.localPosition;
            }
            else
            {
                root.transform.localPosition = source.transform.position;
            }
            if (root.activeInHierarchy)
            {
                Engine.WakeTree(root);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.ActivateQuietly(false);
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components)
            {
                if (!(component is Transform))
                {
                    var newComponent = (Component)Activator.CreateInstance(component.GetType(), true);
                    copy.Attach(newComponent);
                    map[component] = newComponent;
                }
            }
            foreach (var child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            // Made inactive while it is built, so that nothing wakes before its fields are set.
            copy.ActivateQuietly(source.activeSelf);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var field in SerialisedFields(from.GetType()))
            {
                field.SetValue(to, CopyValue(field.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object reference:
                    return map.TryGetValue(reference, out var copy) ? copy : reference;
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list when IsList(value.GetType()):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(CopyValue(item, map));
                    }
                    return newList;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.Namespace == "UnityEngine")
            {
                return value;
            }
            var newValue = Activator.CreateInstance(type, true);
            CopyFields(value, newValue, map);
            return newValue;
        }
    }
}
