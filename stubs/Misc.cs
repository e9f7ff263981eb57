// Stand-in for the Unity engine: sprites, renderers, Animator, audio, Material, Rigidbody2D, Camera, TextAsset, Resources, Application, Screen, JsonUtility, SceneManager, WWW and the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    /// <summary>Plays nothing; remembers the parameters set (bools, and every trigger set and not reset).</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public List<string> triggers = new List<string>();

        public AnimatorUpdateMode updateMode { get; set; }
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class AudioClip : Object { }

    /// <summary>Makes no sound; remembers every clip played (Play and PlayOneShot) in `played`.</summary>
    public class AudioSource : Behaviour
    {
        public List<AudioClip> played = new List<AudioClip>();

        public float volume { get; set; } = 1;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        /// <summary>
        /// Once Play has run, this stays true until Stop is called, because no playback time passes
        /// here, unlike Unity, where it turns false when a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
        public void Play()
        {
            if (clip == null) return;
            played.Add(clip);
            isPlaying = true;
        }
        public void Stop() => isPlaying = false;
    }

    /// <summary>Remembers the vectors and ints set on it.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.vectors) vectors[kv.Key] = kv.Value;
            foreach (var kv in source.ints) ints[kv.Key] = kv.Value;
        }

        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out var v) ? v : Vector4.zero;
        public void SetInt(string name, int value) => ints[name] = value;
        public int GetInt(string name) => ints.TryGetValue(name, out int v) ? v : 0;
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        // Only text assets: <AppContext.BaseDirectory>/Resources/<path>.txt, or null.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(TextAsset) && typeof(T) != typeof(Object)) return null;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, Android }

    public static class Application
    {
        public static bool runInBackground { get; set; }
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// The same folder as dataPath here, unlike Unity, where persistentDataPath is a separate
        /// writable per-user folder.
        /// </summary>
        public static string persistentDataPath => dataPath;
        /// <summary>
        /// Fixed to LinuxPlayer whatever machine runs it, unlike Unity, which reports the running
        /// platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, unlike Unity, where Screen.width and height are read-only and report the
        /// actual window.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    /// <summary>Public fields only, as Unity's JsonUtility.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Private fields marked [SerializeField] are neither written nor read here, since only
        /// public fields are included, unlike Unity's JsonUtility.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo f) || f.IsDefined(typeof(NonSerializedAttribute), false))
                    info.Properties.RemoveAt(i);
        }

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class WWW
    {
        /// <summary>
        /// Ignores the URL and downloads nothing, and isDone is always true, unlike Unity, which
        /// fetches the address.
        /// </summary>
        public WWW(string url) { }
        public bool isDone => true;
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>Answers as a phone whose package manager knows only InstalledPackages.</summary>
    public class AndroidJavaObject
    {
        public static HashSet<string> InstalledPackages = new HashSet<string>();
        internal readonly string javaClass;

        internal AndroidJavaObject(string javaClass) { this.javaClass = javaClass; }

        public T GetStatic<T>(string fieldName)
        {
            if (javaClass == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field " + fieldName + " in " + javaClass);
        }

        public T Call<T>(string methodName, params object[] args) => (T)Answer(methodName, args);

        object Answer(string method, object[] args)
        {
            if (javaClass == "com.unity3d.player.UnityPlayerActivity" && method == "getPackageManager")
                return new AndroidJavaObject("android.content.pm.PackageManager");
            if (javaClass == "android.content.pm.PackageManager" && method == "getPackageInfo")
            {
                var package = args != null && args.Length > 0 ? args[0] as string : null;
                if (package != null && InstalledPackages.Contains(package)) return new AndroidJavaObject("android.content.pm.PackageInfo");
                throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + package);
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no method " + method + " in " + javaClass);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Only records the index in StandIn.SceneRequested and loads no scene, unlike Unity.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => StandIn.SceneRequested = sceneBuildIndex;
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespaceMarker { }
}
