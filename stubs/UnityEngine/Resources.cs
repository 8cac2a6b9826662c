// Stand-in for Unity's Resources and TextAsset (stubs/, not Unity's code): objects the host registered
// (prefabs, materials) and files under the program's Resources/ folder (.xml .csv .txt .json as
// TextAsset, .png .jpg as Texture2D, named by the file without its extension).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly string[] textFiles = { ".xml", ".csv", ".txt", ".json" };
        static readonly string[] imageFiles = { ".png", ".jpg" };

        /// <summary>The host registers a prefab or material under a Resources path; a GameObject becomes an asset.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go) Engine.MakeAsset(go);
            registered[path] = asset;
        }

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            if (registered.TryGetValue(path, out Object asset)) return asset;
            string folder = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(folder)) return null;
            string file = Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && FromFile(f, true));
            return file == null ? null : FromFile(file);
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static Object[] LoadAll(string path)
        {
            string prefix = path.TrimEnd('/') + "/";
            List<Object> found = registered.Where(p => p.Key.StartsWith(prefix)).Select(p => p.Value).ToList();
            string folder = Path.Combine(Root, path);
            if (Directory.Exists(folder))
            {
                found.AddRange(Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                    .Where(f => FromFile(f, true)).Select(f => FromFile(f)));
            }
            return found.ToArray();
        }

        static bool FromFile(string file, bool check)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            return textFiles.Contains(ext) || imageFiles.Contains(ext);
        }

        static Object FromFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (textFiles.Contains(Path.GetExtension(file).ToLowerInvariant()))
            {
                return new TextAsset { name = name, text = File.ReadAllText(file) };
            }
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(file));
            texture.name = name;
            return texture;
        }
    }
}
