// Stand-in for Unity's static services (Time, Input, Application, PlayerPrefs, JsonUtility, Debug, Resources, SystemInfo) and their enums; time and input come from the Host's frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Only None and Escape are defined in this stub, while Unity's KeyCode lists every key and
    /// mouse or joystick button.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    /// <summary>
    /// Only English and Unknown are defined in this stub, while Unity's SystemLanguage lists many
    /// more languages.
    /// </summary>
    public enum SystemLanguage { English = 10, Unknown = 42 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    /// <summary>
    /// Only a one-type constructor exists in this stub, while Unity's RequireComponent also takes
    /// two or three component types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    /// <summary>Game time advances only through Host.Frame.</summary>
    public static class Time
    {
        internal static double time_;
        private static double realtime;
        private static double levelLoad;

        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float time { get { return (float)time_; } }
        /// <summary>Host frame time, unscaled (not the wall clock, so runs are repeatable).</summary>
        public static float realtimeSinceStartup { get { return (float)realtime; } }
        public static float timeSinceLevelLoad { get { return (float)(time_ - levelLoad); } }

        internal static void BeginFrame(float dt)
        {
            deltaTime = dt * timeScale;
            time_ += deltaTime;
            realtime += dt;
        }

        internal static void LevelLoaded() { levelLoad = time_; }

        internal static void Reset()
        {
            time_ = realtime = levelLoad = 0;
            deltaTime = 0f;
            timeScale = 1f;
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Always Portrait in this stub, while Unity reports the device's current physical
        /// orientation.
        /// </summary>
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Portrait; } }
        public static Vector3 mousePosition { get; internal set; }

        internal static void Press(KeyCode key) { pressed.Add(key); }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame() { down.Clear(); }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed to English in this stub, while Unity reports the language of the operating system.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        /// <summary>
        /// Always false in this stub, while Unity returns true when the game runs inside the
        /// Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Env var GAME_DATA_PATH, else &lt;temp&gt;/idle-mining-save; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "idle-mining-save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static NetworkReachability internetReachability
        {
            get { return Host.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>
        /// Only prints the URL to the console in this stub, while Unity opens it with the system's
        /// browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        /// <summary>Sends OnApplicationQuit (the host decides when to stop running frames).</summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Host.Quit();
        }
    }

    /// <summary>Kept in persistentDataPath/playerprefs.json, written on every Set and on Save.</summary>
    public static class PlayerPrefs
    {
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static JObject Read()
        {
            return File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
        }

        private static void Set(string key, JToken value)
        {
            JObject prefs = Read();
            prefs[key] = value;
            File.WriteAllText(FilePath, prefs.ToString());
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { JToken t = Read()[key]; return t != null ? t.Value<int>() : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { JToken t = Read()[key]; return t != null ? t.Value<float>() : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { JToken t = Read()[key]; return t != null ? t.Value<string>() : defaultValue; }
        public static bool HasKey(string key) { return Read()[key] != null; }

        public static void DeleteKey(string key)
        {
            JObject prefs = Read();
            prefs.Remove(key);
            File.WriteAllText(FilePath, prefs.ToString());
        }

        public static void DeleteAll() { File.WriteAllText(FilePath, "{}"); }

        public static void Save() { File.WriteAllText(FilePath, Read().ToString()); }
    }

    /// <summary>Newtonsoft.Json over the fields Unity serializes (public or [SerializeField]).</summary>
    public static class JsonUtility
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            Converters = { new SpriteConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, Settings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, Settings); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, Settings); }

        private class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(Engine.SerializedFields(objectType));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        /// <summary>A Sprite is written as its name.</summary>
        private class SpriteConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return objectType == typeof(Sprite); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (reader.TokenType == JsonToken.String) return new Sprite { name = (string)reader.Value };
                JObject o = JObject.Load(reader);
                return new Sprite { name = (string)o["name"] };
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(((Sprite)value).name);
            }
        }
    }

    /// <summary>
    /// Each call here prints to standard output with a text prefix, while Unity writes to its
    /// console and log with a log type and stack trace.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class SystemInfo
    {
        /// <summary>Made once and kept in persistentDataPath/device-id.txt, so a restart is the same device.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static void ClearLoaded() { loaded.Clear(); }

        /// <summary>
        /// A registered asset; else a ScriptableObject from Resources/&lt;path&gt;.json beside the build (its Awake run);
        /// else a TextAsset from Resources/&lt;path&gt;.txt or .json; else, for a component type, a blank inactive
        /// placeholder prefab holding a T; else a blank AudioClip named after the path; else null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (Engine.assets.TryGetValue(path, out asset) || loaded.TryGetValue(path + "|" + typeof(T).FullName, out asset))
                return As<T>(asset);
            asset = Create(typeof(T), path);
            if (asset != null) loaded[path + "|" + typeof(T).FullName] = asset;
            return (T)asset;
        }

        private static T As<T>(Object asset) where T : Object
        {
            if (asset is T) return (T)asset;
            GameObject go = asset as GameObject;
            if (go == null && asset is Component) go = ((Component)asset).gameObject;
            if (go == null) return null;
            if (typeof(T) == typeof(GameObject)) return (T)(Object)go;
            return (T)(Object)go.GetComponent(typeof(T));
        }

        private static Object Create(Type type, string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file + ".json"))
            {
                ScriptableObject so = (ScriptableObject)JsonConvert.DeserializeObject(File.ReadAllText(file + ".json"), type, JsonUtility.Settings);
                so.name = Path.GetFileName(path);
                List<ScriptableObject> found = new List<ScriptableObject>();
                Prepare(so, found, 0);
                foreach (ScriptableObject s in found) Engine.SendMessage(s, "Awake");
                return so;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in new[] { ".txt", ".json" })
                    if (File.Exists(file + ext)) return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
            }
            // Unity's Resources.Load returns null when no asset exists at the path, while this
            // stub still returns a blank object for a non-abstract component type or an AudioClip.
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                GameObject go = new GameObject(Path.GetFileName(path));
                go.SetActive(false);
                Component c = Engine.AddComponent(go, type, false);
                Host.MakeAsset(go);
                return c;
            }
            if (type == typeof(AudioClip)) return new AudioClip { name = Path.GetFileName(path) };
            return null;
        }

        /// <summary>Null Sprite fields get a blank Sprite; nested ScriptableObjects are collected (inner first) for Awake.</summary>
        private static void Prepare(object obj, List<ScriptableObject> found, int depth)
        {
            if (obj == null || depth > 10) return;
            foreach (FieldInfo f in Engine.SerializedFields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                if (v == null && f.FieldType == typeof(Sprite)) f.SetValue(obj, new Sprite { name = f.Name });
                else if (v is ScriptableObject) Prepare(v, found, depth + 1);
                else if (v is System.Collections.IList && !(v is Object))
                {
                    foreach (object e in (System.Collections.IList)v)
                        if (e != null && !(e is string) && !e.GetType().IsValueType) Prepare(e, found, depth + 1);
                }
                else if (v != null && !(v is Object) && f.FieldType.IsClass && f.FieldType != typeof(string)) Prepare(v, found, depth + 1);
            }
            if (obj is ScriptableObject) found.Add((ScriptableObject)obj);
        }
    }
}
