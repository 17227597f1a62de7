// Stand-in for the Unity engine: Resources, loading assets from the files under a root folder.
// An asset's path is its path under the root without the extension; the extension gives the
// format: .asset, .spriteatlas, .wav, .bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine.U2D;

namespace UnityEngine
{
    /// <summary>An asset load that completes on a later frame.</summary>
    public class ResourceRequest : AsyncOperation
    {
        private readonly string path;
        private readonly Type type;
        private bool loadStarted;
        private Object loadedAsset;

        internal ResourceRequest(string path, Type type)
        {
            this.path = path;
            this.type = type;
        }

        /// <summary>The loaded asset, or null when nothing is at the path. Read before the load is done, it loads at once, as in the engine.</summary>
        public Object asset
        {
            get
            {
                if (!loadStarted)
                {
                    loadStarted = true;
                    loadedAsset = Resources.Load(path, type);
                }
                return loadedAsset;
            }
        }
    }

    /// <summary>Loads the assets under <see cref="RootPath"/>; each file is loaded once and shared until unloaded.</summary>
    public static class Resources
    {
        private static readonly string[] Extensions = { ".asset", ".spriteatlas", ".wav", ".bytes" };
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();
        private static string rootPath;

        /// <summary>Set by the host; by default the nearest Assets/Resources folder above the current (or the program's) folder.</summary>
        public static string RootPath
        {
            get { return rootPath ??= FindRoot(); }
            set
            {
                rootPath = value;
                Loaded.Clear();
            }
        }

        public static ResourceRequest LoadAsync(string path)
        {
            var request = new ResourceRequest(path, typeof(Object));
            EngineLoop.Post(() =>
            {
                try { _ = request.asset; }
                finally { request.Complete(); }
            });
            return request;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>The asset at the path when it is a <paramref name="type"/>, else null.</summary>
        internal static Object Load(string path, Type type)
        {
            string file = Extensions.Select(ext => Path.Combine(RootPath, path + ext)).FirstOrDefault(File.Exists);
            if (file == null) return null;
            if (!Loaded.TryGetValue(file, out Object asset) || asset == null)
            {
                asset = LoadFile(file);
                asset.name = Path.GetFileNameWithoutExtension(file);
                Loaded[file] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>Drops the asset from memory; a later load reads its file again.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string file in Loaded.Where(pair => ReferenceEquals(pair.Value, assetToUnload)).Select(pair => pair.Key).ToArray())
            {
                Loaded.Remove(file);
            }
        }

        private static string FindRoot()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "Assets", "Resources");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources");
        }

        private static Object LoadFile(string file)
        {
            switch (Path.GetExtension(file))
            {
                case ".asset": return LoadScriptableObject(file);
                case ".spriteatlas": return LoadSpriteAtlas(file);
                case ".wav": return LoadAudioClip(file);
                default: return new TextAsset(File.ReadAllBytes(file));
            }
        }

        /// <summary>JSON whose m_Script names the class (full name); the rest are its fields.</summary>
        private static ScriptableObject LoadScriptableObject(string file)
        {
            string json = File.ReadAllText(file);
            string className = JsonNode.Parse(json)?["m_Script"]?.GetValue<string>();
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(className ?? string.Empty))
                .FirstOrDefault(t => t != null && typeof(ScriptableObject).IsAssignableFrom(t));
            if (type == null) throw new InvalidOperationException("The class '" + className + "' of the asset " + file + " is not a loaded ScriptableObject class.");
            ScriptableObject asset = ScriptableObject.CreateInstance(type);
            JsonUtility.FromJsonOverwrite(json, asset);
            return asset;
        }

        /// <summary>JSON {"sprites": ["name", ...]}.</summary>
        private static SpriteAtlas LoadSpriteAtlas(string file)
        {
            JsonArray sprites = JsonNode.Parse(File.ReadAllText(file))?["sprites"] as JsonArray;
            return new SpriteAtlas(sprites == null ? new string[0] : sprites.Select(s => s.GetValue<string>()));
        }

        /// <summary>The format and length from the RIFF header (fmt and data chunks).</summary>
        private static AudioClip LoadAudioClip(string file)
        {
            using (FileStream stream = File.OpenRead(file))
            using (var reader = new BinaryReader(stream))
            {
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF") throw new InvalidDataException(file + " is not a RIFF file.");
                reader.ReadUInt32();
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE") throw new InvalidDataException(file + " is not a WAVE file.");
                int channels = 0, frequency = 0, blockAlign = 0;
                long dataSize = 0;
                while (stream.Position + 8 <= stream.Length)
                {
                    string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    long size = reader.ReadUInt32();
                    long next = stream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        reader.ReadUInt16();
                        channels = reader.ReadUInt16();
                        frequency = reader.ReadInt32();
                        reader.ReadInt32();
                        blockAlign = reader.ReadUInt16();
                    }
                    else if (id == "data")
                    {
                        dataSize = Math.Min(size, stream.Length - stream.Position);
                    }
                    stream.Position = next;
                }
                return new AudioClip(blockAlign > 0 ? (int)(dataSize / blockAlign) : 0, channels, frequency);
            }
        }
    }
}
