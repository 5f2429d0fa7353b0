// Stand-in for Unity's UnityEngine: Resources read from the Resources folder beside the binaries, audio and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public static class Resources
    {
        internal static Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

        private static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>
        /// Holds a prefab under its path, as the editor's Resources folder would; it leaves the scene.
        /// </summary>
        public static void Register(string path, GameObject prefab)
        {
            Engine.Unlist(prefab);
            s_prefabs[path] = prefab;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                return s_prefabs.ContainsKey(path) ? (T)(Object)s_prefabs[path] : null;
            }
            string folder = Path.Combine(Folder, Path.GetDirectoryName(path));
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
            return files.Length == 0 ? null : FromFile<T>(files[0]);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string folder = Path.Combine(Folder, path);
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    // Every file in the folder becomes a T whatever its kind, whereas Unity's
                    // LoadAll<T> returns only assets of type T.
                    list.Add(FromFile<T>(file));
                }
            }
            return list.ToArray();
        }

        private static T FromFile<T>(string file) where T : Object
        {
            T asset = (T)Activator.CreateInstance(typeof(T));
            asset.name = Path.GetFileNameWithoutExtension(file);
            if (asset is TextAsset)
            {
                ((TextAsset)(Object)asset).text = File.ReadAllText(file);
            }
            if (asset is AudioClip)
            {
                byte[] wav = File.ReadAllBytes(file);
                ((AudioClip)(Object)asset).length = (wav.Length - 44) / (float)BitConverter.ToInt32(wav, 28);
            }
            return asset;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        private float m_volume = 1;
        private bool m_playing;
        private float m_startTime;

        /// <summary>
        /// Clamped to 0..1, as in Unity.
        /// </summary>
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }

        public bool isPlaying { get { return m_playing && clip != null && (loop || Time.time < m_startTime + clip.length); } }

        /// <summary>
        /// Nothing is heard here; Play only records the clip's name in Engine.Played, prefixed with
        /// music for a looping source and sound otherwise.
        /// </summary>
        public void Play()
        {
            m_playing = true;
            m_startTime = Time.time;
            Engine.Played.Add((loop ? "music " : "sound ") + clip.name);
        }

        public void Stop()
        {
            m_playing = false;
        }
    }

    /// <summary>
    /// Kept in a small file beside the binaries, so a setting lasts to the next start.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string File { get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Read()
        {
            Dictionary<string, string> prefs = new Dictionary<string, string>();
            if (System.IO.File.Exists(File))
            {
                foreach (string line in System.IO.File.ReadAllLines(File))
                {
                    prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                }
            }
            return prefs;
        }

        public static int GetInt(string key, int defaultValue)
        {
            Dictionary<string, string> prefs = Read();
            return prefs.ContainsKey(key) ? int.Parse(prefs[key]) : defaultValue;
        }

        /// <summary>
        /// The file is rewritten at once on each set, whereas Unity keeps values in memory and
        /// writes them on Save or quit, to a place that depends on the platform.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value.ToString();
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in prefs)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            System.IO.File.WriteAllLines(File, lines);
        }
    }
}
