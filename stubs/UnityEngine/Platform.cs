// A stand-in for the Unity engine: time, input, screen and camera, audio (printed), resources,
// saved settings, logs, the sign-in service, animations, 2D physics and plain art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public enum KeyCode
    {
        /// <summary>
        /// These members take the values 0 upward, unlike Unity's KeyCode, where A is 97.
        /// </summary>
        A, D, F, G, H, K, L, P, S,
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>The host sets what holds for the next frame.</summary>
    public static class Input
    {
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// <summary>A touch that begins counts as the left button, as Unity simulates it.</summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && touches.Any(t => t.phase == TouchPhase.Began);
    }

    public static class Screen
    {
        /// <summary>
        /// Plain writable fields fixed at 1080 by 1920, unlike Unity, where width and height are
        /// read-only properties giving the current window size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main =>
            Engine.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 eye = transform.position;
            // Always maps orthographically and ignores rotation, whereas a Unity camera maps this
            // way only when it is orthographic and unrotated.
            return new Vector3(eye.x + (screen.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                eye.y + (screen.y / Screen.height - 0.5f) * 2 * orthographicSize, eye.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 eye = transform.position;
            return new Vector3(((world.x - eye.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((world.y - eye.y) / (2 * orthographicSize) + 0.5f) * Screen.height, world.z - eye.z);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>The speaker: each sound played is printed with its clip, pitch and volume.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public float volume = 1;

        /// <summary>
        /// Stays true after Play until Stop is called, unlike Unity, where isPlaying turns false
        /// once a non-looping clip has finished.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Sound(clip);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip oneShot) => Sound(oneShot);

        void Sound(AudioClip sounded) =>
            Engine.Print($"sound {sounded?.name} pitch {Math.Round(pitch, 3)} volume {Math.Round(volume, 3)}");
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>Reads Resources/path.json (or .txt) beside the program; null when there is none.</summary>
        public static Object Load(string path)
        {
            foreach (string extension in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            return null;
        }
    }

    /// <summary>Saved settings, kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => ints[key] = value;

        public static void DeleteAll() => ints.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message + "");

        public static void LogWarning(object message) => Engine.Print("Warning: " + message);

        public static void LogError(object message) => Engine.Print("Error: " + message);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Engine.Print("open " + url);

        /// <summary>
        /// Only prints and sets QuitRequested for the host to read, whereas Unity's Quit ends the
        /// player.
        /// </summary>
        public static void Quit()
        {
            Engine.Print("quit");
            Engine.QuitRequested = true;
        }
    }

    /// <summary>The sign-in service's stand-in: signing in succeeds, the leaderboard is printed.</summary>
    public static class Social
    {
        public class LocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Engine.Print("signed in");
                callback(true);
            }
        }

        public static readonly LocalUser localUser = new LocalUser();

        public static void ShowLeaderboardUI() => Engine.Print("leaderboard shown");
    }

    /// <summary>Plays named states; a state the host gave a length calls its event method on the
    /// object once it has played that long, as an animation event does.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, (float length, string method)> events = new Dictionary<string, (float, string)>();
        string state;
        float played;

        public void SetEvent(string stateName, float length, string method) => events[stateName] = (length, method);

        public void Play(string stateName)
        {
            state = stateName;
            played = 0;
        }

        internal void Tick(float deltaTime)
        {
            if (state == null || !events.TryGetValue(state, out var stateEvent)) return;
            played += deltaTime;
            if (played < stateEvent.length) return;
            state = null;
            gameObject.SendMessage(stateEvent.method);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class GUIText : Component
    {
        public string text;
    }

    public class Collider2D : Component
    {
    }

    /// <summary>Spans position + offset * scale with size * scale.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        public bool isTrigger;

        (float, float, float, float) Box()
        {
            Vector3 scale = transform.localScale;
            Vector3 at = transform.position;
            float x = at.x + offset.x * scale.x, y = at.y + offset.y * scale.y;
            float w = Math.Abs(size.x * scale.x) / 2, h = Math.Abs(size.y * scale.y) / 2;
            return (x - w, x + w, y - h, y + h);
        }

        internal bool Overlaps(BoxCollider2D other)
        {
            var (left, right, bottom, top) = Box();
            var (otherLeft, otherRight, otherBottom, otherTop) = other.Box();
            return left < otherRight && otherLeft < right && bottom < otherTop && otherBottom < top;
        }

        internal bool Holds(Vector2 point)
        {
            var (left, right, bottom, top) = Box();
            return left <= point.x && point.x < right && bottom <= point.y && point.y < top;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        /// <summary>With no direction: the active collider that holds the point, if any.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Engine.ColliderAt(origin), point = origin };
    }
}
