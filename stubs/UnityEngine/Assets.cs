// Stand-in for the Unity engine: the asset classes (ScriptableObject, TextAsset, AudioClip,
// Sprite, SpriteAtlas), only the members the project calls. No pixels or samples are kept.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>A data asset class.</summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    /// <summary>A file's raw bytes.</summary>
    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; }

        /// <summary>The bytes read as UTF-8.</summary>
        public string text => Encoding.UTF8.GetString(bytes);
    }

    /// <summary>A sound: its format and length, read from the file's header.</summary>
    public class AudioClip : Object
    {
        internal AudioClip(int samples, int channels, int frequency)
        {
            this.samples = samples;
            this.channels = channels;
            this.frequency = frequency;
        }

        /// <summary>Sample frames per channel.</summary>
        public int samples { get; }

        public int channels { get; }

        public int frequency { get; }

        /// <summary>Seconds.</summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
    }

    /// <summary>A blank image with a name.</summary>
    public class Sprite : Object
    {
        internal Sprite(string name)
        {
            this.name = name;
        }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A set of sprites, found by name.</summary>
    public class SpriteAtlas : Object
    {
        private readonly List<string> spriteNames;

        internal SpriteAtlas(IEnumerable<string> spriteNames)
        {
            this.spriteNames = new List<string>(spriteNames);
        }

        /// <summary>A new sprite of that name, or null when the atlas does not hold it.</summary>
        public Sprite GetSprite(string name)
        {
            return spriteNames.Contains(name) ? new Sprite(name) : null;
        }
    }
}
