// Stand-in for the Unity engine: assets (Texture, Texture2D, Sprite, Material, AudioClip), Resources and
// AssetBundle. No assets are shipped, so every load gives a blank placeholder named after the asset: a
// placeholder GameObject for a prefab (with the parts its layout file lists, if it has one), a blank 512x512
// sprite, an empty clip or material.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        internal Sprite(string name, Texture2D texture)
        {
            this.name = name;
            this.texture = texture;
            rect = new Rect(0, 0, texture.width, texture.height);
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public sealed class AudioClip : Object { }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>Without a type the folder tells it: a material from "Material/", else a prefab.</summary>
        public static Object Load(string path)
        {
            return Load(path, path.StartsWith("Material/") ? typeof(Material) : typeof(GameObject));
        }

        public static Object Load(string path, Type type)
        {
            if (!loaded.TryGetValue((path, type), out Object asset))
            {
                loaded[(path, type)] = asset = Placeholder(Path.GetFileName(path), type);
                if (asset is GameObject prefab) Lay(prefab, Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt"));
            }
            return asset;
        }

        /// <summary>
        /// The parts of a prefab that its code finds by type, not by name (a placeholder grows only what is
        /// named): Resources/PATH.txt beside the program, a line an object: its path ("." for the root), the
        /// full names of the components on it, then field=value for the last one (for a component field, the
        /// value is the path of the object in the prefab that holds it); before any component, tag=TAG sets
        /// its tag, `strict` makes it grow nothing (a slot its code fills itself), `hidden` makes it start
        /// inactive, and !NAME names a component it does not hold (GetComponent grows none of that type there).
        /// </summary>
        private static void Lay(GameObject prefab, string file)
        {
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                GameObject go = words[0] == "." ? prefab : prefab.transform.Find(words[0]).gameObject;
                Component c = null;
                foreach (string word in words.Skip(1))
                {
                    string[] pair = word.Split('=');
                    if (word[0] == '!') go.absent.Add(word.Substring(1));
                    else if (c == null && pair[0] == "tag") go.tag = pair[1];
                    else if (c == null && word == "strict") go.IsPlaceholder = false;
                    else if (c == null && word == "hidden") go.activeSelfValue = false;
                    else if (pair.Length == 1)
                        c = go.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(word)).First(t => t != null));
                    else
                    {
                        var f = c.GetType().GetField(pair[0], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                        f.SetValue(c, typeof(Component).IsAssignableFrom(f.FieldType) ? prefab.transform.Find(pair[1]).GetComponent(f.FieldType)
                            : Convert.ChangeType(pair[1], f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        /// <summary>Frees nothing: placeholders cost nothing to keep.</summary>
        public static void UnloadUnusedAssets() { }

        /// <summary>A blank asset of the given type.</summary>
        internal static Object Placeholder(string name, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return Engine.CreatePlaceholder(name);
            if (type == typeof(Sprite)) return new Sprite(name, new Texture2D(512, 512) { name = name });
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(512, 512) { name = name };
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    /// <summary>A bundle named after its file; the file is not read, each asset asked for is a placeholder.</summary>
    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static AssetBundle LoadFromFile(string path) { return new AssetBundle { name = Path.GetFileName(path) }; }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
        }

        /// <summary>The names of the assets loaded from it so far.</summary>
        public string[] GetAllAssetNames() { return assets.Keys.ToArray(); }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!assets.TryGetValue(name, out Object asset))
                assets[name] = asset = Resources.Placeholder(Path.GetFileNameWithoutExtension(name), typeof(T));
            return (T)asset;
        }

        public void Unload(bool unloadAllLoadedObjects) { assets.Clear(); }
    }
}
