// Stand-in for the rest of the Unity engine (UnityEngine, UnityEngine.SceneManagement) that the game's scripts
// call: attributes, Debug, Time, Screen, Input, PlayerPrefs, Resources, Application, scenes, 2D physics over
// box bounds, cameras, renderers, sprites and textures (blank), animators (which record the state played),
// and WWW doing real HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type a, Type b) { m_Type0 = a; m_Type1 = b; }
    }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute(int minLines, int maxLines) { } }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write(message?.ToString());
        public static void LogWarning(object message) => Engine.Write("Warning: " + message);
        public static void LogError(object message) => Engine.Write("Error: " + message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
    }

    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
        public static float time => (float)Engine.time;
        public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelload);
        /// <summary>
        /// This is the same clock as time. In Unity it is real time since start, which keeps
        /// counting while game time is paused or scaled.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.time;
        public static int frameCount => Engine.frame;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed whatever the window is; Unity reports the real screen.
        /// </summary>
        public static int width => 640;
        public static int height => 1136;
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Touch[] touches => Engine.touches.ToArray();
        public static int touchCount => Engine.touches.Length;
        public static Touch GetTouch(int index) => Engine.touches[index];
        public static Vector3 acceleration => Engine.Acceleration;
    }

    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Does nothing. Values live only in the dictionary and are gone when the process ends,
        /// whereas Unity writes them to disk.
        /// </summary>
        public static void Save() { }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Reads Resources/ beside the build output: a TextAsset is a .txt file, a ScriptableObject a .json file of its fields.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            var key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out var asset)) return asset;
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault()
                : null;
            if (file == null) return null;
            if (type == typeof(TextAsset) || type == typeof(Object))
                return loaded[key] = new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = Path.GetFileNameWithoutExtension(file);
            loaded[key] = so;
            Engine.InitAsset(so, File.ReadAllText(file));
            return so;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                .Select(f => Load(Path.GetRelativePath(Root, f).Replace('\\', '/').Replace(Path.GetExtension(f), ""), typeof(T)))
                .OfType<T>().ToArray();
        }
    }

    public static class Application
    {
        public static string loadedLevelName => Engine.SceneName;
        public static void LoadLevelAdditive(string name) => Engine.LoadSceneNow(name, true);
        /// <summary>
        /// Unity hands the URL to the system; here it is only added to Engine.OpenedUrls and
        /// logged, which is what the tests read.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Engine.Write("Open URL: " + url);
        }
    }

    public static class GUIUtility
    {
        /// <summary>The system clipboard (this machine's stand-in keeps it in memory).</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "StageObj" };
        public int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
        /// <summary>
        /// The box is scaled but not rotated, and its z size is 0. Unity's bounds enclose the
        /// rotated box.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.position + (Vector3)offset, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    /// <summary>Point and ray queries over the box bounds of the live colliders; the front one (lowest z) wins.</summary>
    public static class Physics2D
    {
        static IEnumerable<Collider2D> Live() =>
            Engine.Find(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.live)
                .Select((c, i) => (c, i)).OrderBy(x => x.c.transform.position.z).ThenByDescending(x => x.i).Select(x => x.c);

        public static Collider2D OverlapPoint(Vector2 point) => Live().FirstOrDefault(c => c.bounds.Contains(point));

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var inside = OverlapPoint(origin);
            if (inside != null) return new RaycastHit2D { collider = inside };
            Collider2D best = null; float bestd = distance;
            foreach (var c in Live())
            {
                var b = c.bounds;
                // The ray is walked in steps of 0.01, up to the nearer of the best hit so far and
                // 10000, and the first point inside each box is taken. Unity computes the exact
                // entry distance.
                for (float d = 0; d <= Math.Min(bestd, 10000f); d += 0.01f)
                    if (b.Contains(origin + direction * d)) { best = c; bestd = d; break; }
            }
            return new RaycastHit2D { collider = best };
        }
    }

    public sealed class Camera : Behaviour
    {
        public Color backgroundColor = Color.gray;
        public static Camera main => Engine.Find(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.tag == "MainCamera" && c.enabled);
        /// <summary>
        /// Both methods return the position unchanged, so screen and world coordinates match; Unity
        /// converts them through the camera's projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds => sprite == null ? base.bounds
            : new Bounds(transform.position, Vector3.Scale(new Vector3(sprite.rect.width, sprite.rect.height, 0) / sprite.pixelsPerUnit, transform.lossyScale));
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; }
    }

    /// <summary>A texture of real pixels; nothing draws into it, so captures of the screen stay blank.</summary>
    public sealed class Texture2D : Texture
    {
        readonly Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        /// <summary>Reads the screen's rect into the texture at (destX, destY); with no renderer, the screen is blank black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        /// <summary>
        /// pivot is ignored, so SpriteRenderer.bounds is always centred on the transform; Unity
        /// places the sprite by its pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    /// <summary>Records the state played; there are no clips, so their events are called by the host or a test.</summary>
    public class Animator : Behaviour
    {
        public string PlayedState { get; private set; }
        public void Play(string stateName) => PlayedState = stateName;
    }

    public sealed class Animation : Behaviour
    {
        /// <summary>
        /// isPlaying is always false, and Play only counts the call and returns false. Unity's Play
        /// returns true when the default clip starts.
        /// </summary>
        public bool isPlaying => false;
        public int PlayCount { get; private set; }
        public bool Play() { PlayCount++; return false; }
        public void Stop() { }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying => false;
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    /// <summary>Real HTTP, through Engine.HttpProxy when it is set.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool done;
        public string url { get; }
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone => done;
        public override bool keepWaiting => !done;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                error = "<url> malformed";
                done = true;
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    var handler = new HttpClientHandler();
                    if (Engine.HttpProxy != null) handler.Proxy = new WebProxy(Engine.HttpProxy) { BypassProxyOnLocal = false };
                    else handler.UseProxy = false;
                    using var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
                    using var response = form == null ? await client.GetAsync(uri) : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
                done = true;
            });
        }

        /// <summary>
        /// Does nothing, so a request already started runs to its end; Unity's Dispose aborts it.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => Engine.QueueLoad(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.SceneName };
    }
}
