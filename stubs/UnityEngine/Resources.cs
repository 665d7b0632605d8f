// Stand-in for UnityEngine.Resources: TextAssets read from the Resources folder beside the program
// (src/Resources copied to the output); a prefab that the host registered; otherwise a blank placeholder
// (sprite, clip, or an empty prefab) named after its path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static readonly string[] textExtensions = { ".xml", ".txt", ".bytes", ".json" };

        public static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>Host side: the asset that Load returns for this path (a prefab carrying the game's script).</summary>
        public static void Register(string path, Object asset)
        {
            loaded[path] = asset;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            Object asset;
            if (loaded.TryGetValue(path, out asset) && asset != null && type.IsInstanceOfType(asset))
            {
                return asset;
            }
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(Folder, path + ext);
                if (File.Exists(file) && type.IsAssignableFrom(typeof(TextAsset)))
                {
                    asset = new TextAsset(File.ReadAllText(file));
                }
            }
            string name = Path.GetFileName(path);
            if (asset == null || !type.IsInstanceOfType(asset))
            {
                if (type == typeof(Sprite))
                {
                    asset = new Sprite();
                }
                else if (type == typeof(AudioClip))
                {
                    asset = new AudioClip();
                }
                else if (type == typeof(TextAsset))
                {
                    return null;
                }
                else if (type == typeof(GameObject) || type == typeof(Object))
                {
                    asset = EngineHost.MakeAsset(new GameObject(name));
                }
                else
                {
                    return null;
                }
            }
            asset.name = name;
            loaded[path] = asset;
            return asset;
        }
    }
}
