// Stand-in for Unity's engine: time, input, screen, application, logging, resources, art, sound
// and animation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02; Unity's deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    }

    /// <summary>Set from outside: a press queued now is seen as down during the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<int> buttonsQueued = new HashSet<int>(), buttons = new HashSet<int>();
        static readonly HashSet<KeyCode> keysQueued = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static void PressMouseButton(int button) => buttonsQueued.Add(button);
        public static void PressKey(KeyCode key) => keysQueued.Add(key);

        internal static void BeginFrame()
        {
            buttons.UnionWith(buttonsQueued); buttonsQueued.Clear();
            keys.UnionWith(keysQueued); keysQueued.Clear();
        }
        internal static void EndFrame() { buttons.Clear(); keys.Clear(); }
        internal static void Clear() { EndFrame(); buttonsQueued.Clear(); keysQueued.Clear(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080; Unity reports the real window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum RuntimePlatform { WindowsPlayer = 2, LinuxPlayer = 13, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        /// <summary>Set by the player and by tests.</summary>
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// A folder under the system temp path; Unity's persistentDataPath is a per-platform user
        /// data folder.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "persistent");
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        /// <summary>
        /// Always LinuxPlayer whatever the host; Unity reports the platform the player actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Only sets a flag for the engine; Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message)
        {
            Engine.Errors.Add(message?.ToString());
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (Engine.Assets.TryGetValue(path, out Object asset))
                return asset as T;
            string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta"))
                : null;
            // Only a PNG asked for as Texture2D or one of its base types is read from disk, and
            // only its width and height are taken from the header; any other file or type gives
            // null, whereas Unity loads every asset type placed under Resources.
            if (file == null || !typeof(T).IsAssignableFrom(typeof(Texture2D)) || !file.EndsWith(".png"))
                return null;
            byte[] png = File.ReadAllBytes(file);
            int w = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
            int h = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
            return new Texture2D(w, h) { name = Path.GetFileNameWithoutExtension(file) } as T;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            Engine.AllObjects().SelectMany(o => new Object[] { o }.Concat(o.components)).OfType<T>().ToArray();
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture.name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public Material(string name) { this.name = name; }
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero;
        public IEnumerable<KeyValuePair<string, Vector4>> Vectors => vectors.OrderBy(p => p.Key);
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays a clip for its length, or loops; each Play prints "play NAME" as the speakers would sound it.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        /// <summary>
        /// Defaults to false; Unity's AudioSource defaults playOnAwake to true.
        /// </summary>
        public bool playOnAwake;
        public float volume = 1;
        float played;
        public bool isPlaying { get; private set; }
        public void Play()
        {
            if (clip is null)
                return;
            isPlaying = true;
            played = 0;
            Console.Out.WriteLine("play " + clip.name);
        }
        public void Stop() => isPlaying = false;
        internal void Step(float dt)
        {
            if (!isPlaying || loop)
                return;
            played += dt;
            if (played >= clip.length)
                isPlaying = false;
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        public float length { get; set; }
        public AnimationEvent[] events => eventList.ToArray();
        public void AddEvent(AnimationEvent evt) => eventList.Add(evt);
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        /// <summary>The clip each value of the "state" integer plays; without any, the first clip plays from enable.</summary>
        public Dictionary<int, AnimationClip> stateClips { get; set; } = new Dictionary<int, AnimationClip>();
    }

    /// <summary>Keeps speed and integers; plays a clip once and fires its events: the clip of the "state" value when it changes, else the first clip from enable.</summary>
    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController controller;
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        AnimationClip clip;
        double clipTime;
        int fired;
        public float speed = 1;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { controller = value; if (isActiveAndEnabled) EngineEnable(); }
        }
        public void SetInteger(string name, int value)
        {
            bool changed = GetInteger(name) != value;
            integers[name] = value;
            if (changed && name == "state" && controller is not null && controller.stateClips.Count > 0)
                Play(controller.stateClips.GetValueOrDefault(value));
        }
        public int GetInteger(string name) => integers.TryGetValue(name, out int v) ? v : 0;
        public IEnumerable<KeyValuePair<string, int>> Integers => integers.OrderBy(p => p.Key);

        internal override void EngineEnable()
        {
            if (controller is not null && controller.stateClips.Count > 0)
                Play(controller.stateClips.GetValueOrDefault(GetInteger("state")));
            else
                Play(controller?.animationClips.FirstOrDefault());
        }

        void Play(AnimationClip next)
        {
            clip = next;
            clipTime = 0;
            fired = 0;
        }

        internal void Step(float dt)
        {
            AnimationClip playing = clip;
            if (playing is null)
                return;
            AnimationEvent[] events = playing.events.OrderBy(e => e.time).ToArray();
            clipTime += dt * speed;
            while (fired < events.Length && events[fired].time <= clipTime + 1e-6)
            {
                Engine.SendMessage(gameObject, events[fired++].functionName);
                if (destroyed || clip != playing)
                    return;
            }
            if (clipTime >= playing.length && fired >= events.Length)
                clip = null;
        }
    }

    public class Canvas : Behaviour { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;
    }

    /// <summary>World units are screen pixels with the origin at the screen's centre.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => Resources.FindObjectsOfTypeAll<Camera>().FirstOrDefault(c => !c.transform.root.gameObject.isAsset && c.isActiveAndEnabled);
        /// <summary>
        /// Ignores this camera's position and projection; Unity's WorldToScreenPoint uses both.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position + new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Ignores cam and always returns true; Unity returns false when the screen ray misses the
        /// rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0));
            return true;
        }
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
