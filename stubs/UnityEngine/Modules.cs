// Stand-in for the Unity engine, which can't run here: time, application, input, quality, screen,
// GUI labels, audio state, renderer and mesh data, and colliders. It draws nothing and plays no
// sound: each keeps the state that a run reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeExact, realtimeExact;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Gives the plain frame time, unlike Unity, which smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)timeExact; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Engine.Step;
            deltaTime = Engine.Step * timeScale;
            timeExact += deltaTime;
            realtimeExact += Engine.Step;
        }
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static string persistentDataPath
        {
            get
            {
                // The path comes from PERSISTENT_DATA_PATH, or from the working directory when
                // that variable is unset or empty, unlike Unity's fixed per-platform folder.
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Environment.CurrentDirectory : path;
            }
        }

        public static void Quit() { Engine.Quitting = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>No keyboard: anyKeyDown is true in the one frame after Press; axes read 0.</summary>
    public static class Input
    {
        private static bool pending;
        public static bool anyKeyDown { get; private set; }
        public static void Press() { pending = true; }
        public static float GetAxis(string axisName) { return 0f; }

        internal static void NextFrame()
        {
            anyKeyDown = pending;
            pending = false;
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Starts at Medium with a fixed list of six names, unlike Unity, which takes both from the
        /// project's quality settings.
        /// </summary>
        private static int level = 2;
        public static readonly string[] names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() { return level; }
        public static void IncreaseLevel() { level = Math.Min(level + 1, names.Length - 1); }
        public static void DecreaseLevel() { level = Math.Max(level - 1, 0); }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1920 by 1080, unlike Unity, which reports the current window or display size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>What the last OnGUI pass drew.</summary>
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        private bool playing;
        private bool paused;

        public bool isPlaying { get { return playing && !paused; } }
        public AudioClip lastOneShot { get; private set; }

        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : new Vector2(0, 0); }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class Mesh : Object
    {
        private Vector3[] meshNormals = new Vector3[0];
        private List<int[]> submeshes = new List<int[]>();

        public Vector3[] normals { get { return (Vector3[])meshNormals.Clone(); } set { meshNormals = (Vector3[])value.Clone(); } }
        public int subMeshCount { get { return submeshes.Count; } }
        public int[] GetTriangles(int submesh) { return (int[])submeshes[submesh].Clone(); }

        public void SetTriangles(int[] triangles, int submesh)
        {
            while (submeshes.Count <= submesh) submeshes.Add(new int[0]);
            submeshes[submesh] = (int[])triangles.Clone();
        }

        internal Mesh Clone()
        {
            Mesh copy = new Mesh { name = name + " Instance", meshNormals = meshNormals, submeshes = submeshes.ToList() };
            return copy;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        private Mesh instance;

        /// <summary>The first read gives this filter its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                // sharedMesh still gives the original afterwards, unlike Unity, where reading mesh
                // also makes sharedMesh return the new copy.
                if (instance == null && sharedMesh != null) instance = sharedMesh.Clone();
                return instance;
            }
        }
    }

    /// <summary>A sphere of the given radius around its transform, offset by center.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;
        public Vector3 center;

        internal Vector3 WorldCenter { get { return transform.position + transform.rotation * center; } }

        internal bool Overlaps(Collider other)
        {
            return Vector3.Distance(WorldCenter, other.WorldCenter) <= radius + other.radius + 1e-4f;
        }
    }

    public class SphereCollider : Collider { }

    public class CharacterController : Collider
    {
        /// <summary>Moves the transform, stopping short of any other CharacterController.</summary>
        public void Move(Vector3 motion)
        {
            // Only other CharacterControllers block this sphere, unlike Unity, whose capsule
            // controller collides with all colliders and climbs slopes and steps.
            float allowed = 1f;
            foreach (CharacterController other in Engine.WorldObjects().SelectMany(go => go.GetComponents<CharacterController>()))
            {
                if (other == this || !other.enabled) continue;
                Vector3 from = WorldCenter - other.WorldCenter;
                float reach = radius + other.radius;
                float a = Vector3.Dot(motion, motion);
                float b = 2f * Vector3.Dot(from, motion);
                if (a == 0f || b >= 0f) continue;
                float c = Vector3.Dot(from, from) - reach * reach;
                if (c <= 0f) { allowed = 0f; continue; }
                float disc = b * b - 4f * a * c;
                if (disc < 0f) continue;
                float t = (-b - (float)Math.Sqrt(disc)) / (2f * a);
                if (t < allowed) allowed = Math.Max(t, 0f);
            }
            transform.position = transform.position + motion * allowed;
        }
    }
}
