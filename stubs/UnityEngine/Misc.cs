// Stand-in for the Unity engine (a host program, not rebuilt here): Application (scene loading by name,
// OpenURL and Quit reported to the host), Debug, PlayerPrefs (in memory, read from and saved to the file
// EngineHost.prefsFile names), Resources (text assets from the output folder's Resources/), the attributes
// and exceptions the game names, and the Android side: AndroidJavaClass/AndroidJavaObject
// give a stand-in activity that records each call and answers isNetworkAvailable from a host setting.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        public static string bundleIdentifier
        {
            // Always the same fixed identifier here; Unity returns the one set in the player
            // settings.
            get { return "com.lanredor.hiddenobjects"; }
        }

        public static int loadedLevel
        {
            get { return World.loadedLevel; }
        }

        // Loads at the end of the frame.
        public static void LoadLevel(string name)
        {
            World.pendingLoad = name;
        }

        public static void OpenURL(string url)
        {
            // Nothing is opened: the URL only goes to the host as a line, where Unity hands it to
            // the system to open.
            EngineHost.Emit("url: " + url);
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            // The program does not stop: the host gets a "quit" line and can go on stepping
            // frames, where a Unity player build shuts down.
            EngineHost.Emit("quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Emit(message == null ? "Null" : message.ToString());
        }
    }

    // The file has one key a line: "int<TAB>key<TAB>value" or "string<TAB>key<TAB>value", keys sorted;
    // a backslash, tab or line break inside a key or value is written \\, \t, \n, \r.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            string file = EngineHost.prefsFile;
            loadedFrom = file;
            if (file == null || !File.Exists(file))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                int number;
                if (parts[0] == "int" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    values[key] = number;
                }
                else if (parts[0] == "string")
                {
                    values[key] = value;
                }
            }
        }

        static Dictionary<string, object> Values()
        {
            if (values == null || loadedFrom != EngineHost.prefsFile)
            {
                // Pointing EngineHost.prefsFile at another file makes this access reload from it,
                // so values set but not yet saved are dropped.
                Load();
            }
            return values;
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    switch (s[i])
                    {
                        case 't': b.Append('\t'); break;
                        case 'n': b.Append('\n'); break;
                        case 'r': b.Append('\r'); break;
                        default: b.Append(s[i]); break;
                    }
                }
                else
                {
                    b.Append(s[i]);
                }
            }
            return b.ToString();
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            if (Values().TryGetValue(key, out value) && value is int)
            {
                return (int)value;
            }
            return defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            if (Values().TryGetValue(key, out value) && value is string)
            {
                return (string)value;
            }
            return defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value ?? "";
        }

        public static void DeleteKey(string key)
        {
            Values().Remove(key);
        }

        public static void Save()
        {
            string file = EngineHost.prefsFile;
            if (file == null)
            {
                return;
            }
            List<string> keys = new List<string>(Values().Keys);
            keys.Sort(StringComparer.Ordinal);
            StringBuilder b = new StringBuilder();
            foreach (string key in keys)
            {
                object value = values[key];
                string type = value is int ? "int" : "string";
                b.Append(type).Append('\t').Append(Escape(key)).Append('\t');
                b.Append(Escape(Convert.ToString(value, CultureInfo.InvariantCulture))).Append('\n');
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(file, b.ToString(), new UTF8Encoding(false));
        }
    }

    public class TextAsset : Object
    {
        string textValue;

        internal TextAsset(string text)
        {
            textValue = text;
        }

        public string text
        {
            get { return textValue; }
        }
    }

    public static class Resources
    {
        // Resources/<path>.xml (or .txt) beside the program; null when there is none.
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            // Only text files with these two extensions are found; Unity's Resources.Load also
            // returns other assets such as textures, prefabs or audio, which give null here.
            foreach (string extension in new string[] { ".xml", ".txt" })
            {
                string file = Path.Combine(folder, path.Replace('/', Path.DirectorySeparatorChar) + extension);
                if (File.Exists(file))
                {
                    TextAsset asset = new TextAsset(File.ReadAllText(file));
                    asset.name = Path.GetFileName(path);
                    return asset;
                }
            }
            return null;
        }
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type requiredType;

        public RequireComponent(Type requiredComponent)
        {
            requiredType = requiredComponent;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal bool isActivity;

        internal AndroidJavaObject()
        {
        }

        static void Record(string methodName, object[] args)
        {
            List<string> parts = new List<string>();
            if (args != null)
            {
                foreach (object arg in args)
                {
                    parts.Add(Convert.ToString(arg, CultureInfo.InvariantCulture));
                }
            }
            EngineHost.Emit("android: " + methodName + "(" + string.Join(", ", parts) + ")");
        }

        void CheckActivity(string methodName)
        {
            if (!isActivity)
            {
                throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            }
        }

        public void Call(string methodName, params object[] args)
        {
            CheckActivity(methodName);
            Record(methodName, args);
        }

        // The activity answers isNetworkAvailable from EngineHost.networkAvailable; other answers are empty.
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            CheckActivity(methodName);
            Record(methodName, args);
            if (methodName == "isNetworkAvailable" && typeof(ReturnType) == typeof(bool))
            {
                return (ReturnType)(object)EngineHost.networkAvailable;
            }
            return default(ReturnType);
        }

        /// <summary>
        /// Releases nothing; Unity's frees the Java-side reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(FieldType) == typeof(AndroidJavaObject))
            {
                AndroidJavaObject activity = new AndroidJavaObject();
                activity.isActivity = true;
                return (FieldType)(object)activity;
            }
            throw new Exception("java.lang.NoSuchFieldError: " + className + "." + fieldName);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The game names this namespace in a using and calls nothing of it (scenes load by Application.LoadLevel).
    public static class SceneManager
    {
    }
}
