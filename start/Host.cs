// The host's part of the Unity player: builds scenes and prefabs from the tables in SceneTable.cs, filling
// their serialized fields as the scene files would have.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Start
{
    public static class Host
    {
        /// <summary>Hooks the scene and prefab tables into the engine stand-in.</summary>
        public static void Install()
        {
            SceneManager.SceneBuilder = BuildScene;
            SceneManager.BuildScenes = SceneTable.Scenes.Keys.ToList();
            Resources.PrefabProvider = BuildPrefab;
            EngineHost.PlaceholderProvider = (go, type) =>
                type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform) ? null : go.AddComponent(type);
        }

        /// <summary>Settings that the player would take from the device and the build.</summary>
        public static void Configure(string persistentDataPath, string configSetName)
        {
            if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
            if (configSetName != null)
            {
                // A debug build lets the GameConfig scene take the remembered config set.
                Debug.isDebugBuild = true;
                PlayerPrefs.SetString(Dallatix.Core.FrameworkConstant.GameConfigLastTimeKey, configSetName);
            }
        }

        /// <summary>Loads scene 0 as the player does at launch.</summary>
        public static void Boot()
        {
            SceneManager.LoadScene(SceneManager.BuildScenes[0]);
            SceneManager.ProcessPendingLoad();
        }

        public static bool BuildScene(string sceneName)
        {
            if (!SceneTable.Scenes.TryGetValue(sceneName, out var roots)) return false;
            var made = new List<GameObject>();
            foreach (var (name, components, tag) in roots)
            {
                var go = new GameObject(name) { tag = tag };
                go.SetActive(false);
                foreach (var t in components) go.AddComponent(t);
                made.Add(go);
            }
            var filler = new Filler(made);
            foreach (var go in made) filler.Fill(go);
            if (SceneTable.Values.TryGetValue(sceneName, out var values))
                foreach (var (path, field, value) in values)
                    foreach (var c in made.SelectMany(r => r.GetComponentsInChildren<Component>(true)).Where(c => ("/" + PathOf(c.transform)).EndsWith("/" + path)))
                        c.GetType().GetField(field)?.SetValue(c, value is Func<Component, object> make ? make(c) : value);
            foreach (var go in made) filler.Fill(go); // components that made values brought (e.g. list slots)
            // Roots that the scene file nests under another root or keeps inactive at load.
            var inactive = new HashSet<GameObject>();
            if (SceneTable.Layout.TryGetValue(sceneName, out var layout))
                foreach (var (name, parent, active) in layout)
                {
                    var go = made.First(r => r.name == name);
                    if (parent != null) go.transform.SetParent(made.First(r => r.name == parent).transform, false);
                    if (!active) inactive.Add(go);
                }
            foreach (var go in made) go.SetActive(!inactive.Contains(go));
            return true;
        }

        internal static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        static GameObject BuildPrefab(string path) =>
            SceneTable.Prefabs.TryGetValue(path, out var components) ? BuildPrefab(path.Substring(path.LastIndexOf('/') + 1), components) : null;

        internal static GameObject BuildPrefab(string name, Type[] components)
        {
            var root = new GameObject(name);
            root.SetActive(false);
            foreach (var t in components) root.AddComponent(t);
            new Filler(new List<GameObject> { root }, false).Fill(root);
            if (SceneTable.PrefabValues.TryGetValue(name, out var values))
                foreach (var (field, value) in values)
                    foreach (var c in root.GetComponents<Component>().Where(c => c.GetType().GetField(field) != null))
                        c.GetType().GetField(field).SetValue(c, value(c));
            EngineHost.MakeAsset(root);
            return root;
        }

        /// <summary>Fills every null serialized field of new components: a component of the project with the
        /// existing one of that type, else (and for engine components) a new child named after the field
        /// holding a new one; a GameObject with a new child; an asset with a blank placeholder; a
        /// [Serializable] class with a new instance; an array or list with an empty one.</summary>
        sealed class Filler
        {
            readonly List<GameObject> roots;
            readonly bool searchLiveObjects;
            readonly HashSet<Component> done = new HashSet<Component>();
            static readonly Assembly engineAssembly = typeof(GameObject).Assembly;

            public Filler(List<GameObject> roots, bool searchLiveObjects = true) { this.roots = roots; this.searchLiveObjects = searchLiveObjects; }

            public void Fill(GameObject go)
            {
                foreach (var c in go.GetComponents<Component>()) FillComponent(c, 0);
                foreach (Transform child in go.transform) Fill(child.gameObject);
            }

            void FillComponent(Component c, int depth)
            {
                if (c is Transform || !done.Add(c)) return;
                FillObject(c, c.gameObject, depth);
            }

            void FillObject(object target, GameObject owner, int depth)
            {
                bool ownCode = target.GetType().Assembly != engineAssembly;
                for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) continue;
                        bool serialized = f.IsDefined(typeof(SerializeField)) || (ownCode && f.IsPublic);
                        if (!serialized) continue;
                        var current = f.GetValue(target);
                        if (current != null && !(current is Object o && !o)) continue;
                        // Several fields of one type in one class stand for distinct objects.
                        bool distinct = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Count(g => g.FieldType == f.FieldType) > 1;
                        var value = f.FieldType.IsArray && SceneTable.ArraySizes.TryGetValue(t.Name + "." + f.Name, out var size)
                            ? SizedArray(f.FieldType.GetElementType(), f.Name, owner, depth, size) : Make(f.FieldType, f.Name, owner, depth, distinct);
                        if (value != null) f.SetValue(target, value);
                    }
            }

            object Make(Type type, string fieldName, GameObject owner, int depth, bool distinct = false)
            {
                if (type == typeof(string)) return "";
                if (type.IsArray) return ListOfRoots(type.GetElementType(), true);
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return ListOfRoots(type.GetGenericArguments()[0], false);
                // A GameObject or Transform field named exactly like a root of the scene holds that root.
                var root = roots.FirstOrDefault(r => r.name == fieldName);
                if (root != null && (type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform) && root.transform is RectTransform))
                    return type == typeof(GameObject) ? (object)root : root.transform;
                if (type == typeof(GameObject) && SceneTable.FieldPrefabs.TryGetValue(fieldName, out var prefab)) return BuildPrefab(fieldName, prefab);
                if (typeof(Component).IsAssignableFrom(type) && SceneTable.FieldPrefabs.TryGetValue(fieldName, out var withScript)) return BuildPrefab(fieldName, withScript).GetComponent(type);
                if (type == typeof(GameObject)) return depth > 6 ? null : NewChild(owner, fieldName, false);
                if (typeof(Component).IsAssignableFrom(type))
                {
                    if (depth > 6) return null;
                    if (type == typeof(Transform) || type == typeof(RectTransform)) return WithChildren(NewChild(owner, fieldName, type == typeof(RectTransform)), fieldName, depth).transform;
                    if (type.Assembly != engineAssembly || type == typeof(Camera))
                    {
                        var existing = Existing(type, fieldName, owner, distinct);
                        if (existing != null) return existing;
                    }
                    if (type.IsAbstract || type.IsInterface)
                    {
                        // A concrete class of the project that fits stands for it (the first by name).
                        type = type.Assembly.GetTypes().Where(t => !t.IsAbstract && type.IsAssignableFrom(t) && !t.ContainsGenericParameters)
                            .OrderBy(t => t.FullName).FirstOrDefault();
                        if (type == null) return null;
                    }
                    var child = NewChild(owner, fieldName, type.Namespace == "UnityEngine.UI");
                    var made = child.AddComponent(type);
                    FillComponent(made, depth + 1);
                    return made;
                }
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                    return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
                if (typeof(Object).IsAssignableFrom(type))
                {
                    if (type == typeof(TextAsset)) return new TextAsset("") { name = fieldName };
                    if (type.IsAbstract) return null;
                    var asset = Resources.Load("Placeholder/" + fieldName, type);
                    if (asset != null) return asset;
                    try { var blank = (Object)Activator.CreateInstance(type, true); blank.name = fieldName; return blank; }
                    catch (MissingMethodException) { return null; }
                }
                if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(type)
                    && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null && depth <= 6)
                {
                    var instance = Activator.CreateInstance(type, true);
                    FillObject(instance, owner, depth + 1);
                    return instance;
                }
                return null;
            }

            /// <summary>An array that the scene file fills with `size` entries, each made as a field of its own.</summary>
            Array SizedArray(Type element, string fieldName, GameObject owner, int depth, int size)
            {
                var a = Array.CreateInstance(element, size);
                if (!element.IsValueType)
                    for (int i = 0; i < size; i++) a.SetValue(Make(element, fieldName + i, owner, depth, true), i);
                return a;
            }

            /// <summary>The scene's component of that type: on a root named after the field, else on the
            /// field's own object, else the first one found (only the named root for a distinct field).</summary>
            Component Existing(Type type, string fieldName, GameObject owner, bool distinct)
            {
                var named = roots.FirstOrDefault(r => string.Equals(r.name, fieldName, StringComparison.OrdinalIgnoreCase))?.GetComponents(type).FirstOrDefault();
                if (named != null || distinct) return named;
                var own = owner.GetComponents(type).FirstOrDefault();
                if (own != null) return own;
                foreach (var r in roots)
                {
                    var c = r.GetComponentsInChildren(type, true).FirstOrDefault();
                    if (c != null) return c;
                }
                return searchLiveObjects ? (Component)Object.FindObjectOfType(type, true) : null;
            }

            /// <summary>A list or array of the project's components holds the scene's root components of
            /// that type, as the scene file lists them; any other is empty.</summary>
            object ListOfRoots(Type element, bool array)
            {
                var items = typeof(Component).IsAssignableFrom(element) && element.Assembly != engineAssembly
                    ? roots.SelectMany(r => r.GetComponents(element)).ToList() : new List<Component>();
                if (array)
                {
                    var a = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var item in items) list.Add(item);
                return list;
            }

            /// <summary>A container field whose scene object holds child objects (SceneTable.FieldChildren), filled as fields.</summary>
            GameObject WithChildren(GameObject holder, string fieldName, int depth)
            {
                if (SceneTable.FieldChildren.TryGetValue(fieldName, out var kids))
                    for (int i = 0; i < kids.count; i++)
                    {
                        var kid = NewChild(holder, fieldName + "_" + i, true);
                        foreach (var t in kids.components) FillComponent(kid.AddComponent(t), depth + 1);
                    }
                return holder;
            }

            static GameObject NewChild(GameObject owner, string fieldName, bool rect)
            {
                var child = rect ? new GameObject(fieldName, typeof(RectTransform)) : new GameObject(fieldName);
                child.placeholder = true;
                child.transform.SetParent(owner.transform, false);
                return child;
            }
        }
    }
}
