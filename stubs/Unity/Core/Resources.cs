/*
 * Stand-in for UnityEngine.Resources and the assets it hands out. Text files come from the
 * project's Resources folder copied beside the assemblies ("Levels/001" ->
 * Resources/Levels/001.txt, also .json/.csv/.bytes/.xml; paths match without regard to case,
 * as in Unity); Sprite and Texture2D are blank placeholders named after the path (the art is
 * missing); a prefab is what the host registered with Resources.Prefab (stand-in only), else null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml", ".html", ".htm", ".yaml" };
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static Dictionary<string, string> files;

        /* Stand-in only: a new prefab asset registered under path. It is not in the scene: its
           components get no messages and the scene searches skip it. Children parented under it
           before their components are added are part of the asset too. */
        public static GameObject Prefab(string path)
        {
            path = Normalize(path);
            var go = new GameObject(LastSegment(path), true, false);
            prefabs[path] = go;
            return go;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            Type t = systemTypeInstance;
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab) && prefab)
            {
                if (t.IsInstanceOfType(prefab))
                    return prefab;
                if (typeof(Component).IsAssignableFrom(t))
                    return prefab.GetComponent(t);
            }
            if (t == typeof(Sprite) || t == typeof(Texture2D) || t == typeof(Texture))
                return Cached(t.Name + ":" + path, () => t == typeof(Sprite) ? (Object)Sprite.Placeholder(LastSegment(path)) : new Texture2D(2, 2) { name = LastSegment(path) });
            if (t.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = TextFile(path);
                if (file != null)
                    return Cached("TextAsset:" + path, () => new TextAsset(File.ReadAllBytes(file)) { name = LastSegment(path) });
            }
            return null;
        }

        /* Every asset of the type in the folder and below: its text files, placeholders for any
           file when sprites are asked for, and the prefabs registered there. */
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Normalize(path) + "/";
            var names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string key in Files().Keys)
                if (key.StartsWith(dir, StringComparison.OrdinalIgnoreCase))
                    names.Add(key);
            foreach (string key in prefabs.Keys)
                if (key.StartsWith(dir, StringComparison.OrdinalIgnoreCase))
                    names.Add(key);
            var list = new List<T>();
            foreach (string n in names)
                if (Load(n, typeof(T)) is T found)
                    list.Add(found);
            return list.ToArray();
        }

        internal static void Reset()
        {
            prefabs.Clear();
            loaded.Clear();
            files = null;
        }

        private static Object Cached(string key, Func<Object> make)
        {
            Object o;
            if (!loaded.TryGetValue(key, out o) || !o)
                loaded[key] = o = make();
            return o;
        }

        private static string Normalize(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        private static string LastSegment(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        /* The files under Resources by path without extension; text files win. */
        private static Dictionary<string, string> Files()
        {
            if (files != null)
                return files;
            files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (Directory.Exists(root))
                foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                {
                    string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    string key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    if (!files.ContainsKey(key) || IsText(f))
                        files[key] = f;
                }
            return files;
        }

        private static bool IsText(string file)
        {
            return Array.IndexOf(textExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0;
        }

        private static string TextFile(string path)
        {
            string file;
            return Files().TryGetValue(path, out file) && IsText(file) ? file : null;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }

        public byte[] bytes { get { return data; } }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    /* Holds a size only; LoadImage reads it from PNG or JPEG data. */
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public bool LoadImage(byte[] data)
        {
            int w = 0, h = 0;
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = BigEndian(data, 16);
                h = BigEndian(data, 20);
            }
            else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + (data[i + 2] << 8 | data[i + 3]))
                    if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3)
                    {
                        h = data[i + 5] << 8 | data[i + 6];
                        w = data[i + 7] << 8 | data[i + 8];
                        break;
                    }
            }
            if (w <= 0 || h <= 0)
                return false;
            width = w;
            height = h;
            return true;
        }

        private static int BigEndian(byte[] d, int i)
        {
            return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
        }
    }

    /* A region of a texture; the art is never drawn. */
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        /* The pivot and pixels per unit only matter to a renderer. */
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect };
        }

        internal static Sprite Placeholder(string name)
        {
            Sprite s = Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f), 100);
            s.name = name;
            return s;
        }
    }
}
