// Stands in for Unity's built-in components. They draw nothing and keep their state: colliders,
// renderers and materials, text, animators, audio, cameras and their fixed top-down projection.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        internal override void CopyFrom(Component source) => enabled = ((Collider)source).enabled;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override void CopyFrom(Component source) { base.CopyFrom(source); size = ((BoxCollider)source).size; }
    }

    public class Texture : Object { }
    public enum TextureFormat { RGB24, ARGB32 }
    public class Texture2D : Texture
    {
        public int width, height;
        /// <summary>
        /// The format and mipmap arguments are ignored and no pixel data is allocated, unlike
        /// Unity's Texture2D.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipmap = false) { this.width = width; this.height = height; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { name = "Default"; }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
    }

    public class Mesh : Object { }
    public class MeshFilter : Component
    {
        public Mesh mesh;
        internal override void CopyFrom(Component source) => mesh = ((MeshFilter)source).mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared = new Material();
        bool own;
        /// <summary>As in Unity, reading material gives this renderer a copy of its own.</summary>
        public Material material
        {
            get { if (!own) { shared = new Material(shared); own = true; } return shared; }
            set { shared = value; own = true; }
        }
        public Material sharedMaterial { get => shared; set { shared = value; own = false; } }
        /// <summary>
        /// Holds a single material: the getter returns one and the setter keeps only the first,
        /// unlike Unity, which keeps every material of the renderer.
        /// </summary>
        public Material[] materials { get => new[] { material }; set => material = value.FirstOrDefault(); }
        internal override void CopyFrom(Component source)
        {
            Renderer r = (Renderer)source;
            enabled = r.enabled;
            shared = r.shared;
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        internal override void CopyFrom(Component source) => text = ((TextMesh)source).text;
    }

    public class ParticleSystem : Component { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>The last state played on each layer, with its normalized time.</summary>
        public readonly Dictionary<int, (string state, float time)> played = new Dictionary<int, (string, float)>();
        /// <summary>
        /// Any parameter name is accepted and stored, whereas Unity's Animator sets only parameters
        /// that its controller defines.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public void SetTrigger(string name) => parameters[name] = "trigger";
        /// <summary>
        /// Only records the state; nothing is animated and the time never advances, unlike Unity.
        /// </summary>
        public void Play(string state, int layer = 0, float normalizedTime = 0) => played[layer] = (state, normalizedTime);
        public IReadOnlyDictionary<string, object> Parameters => parameters;
        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            foreach (var p in ((Animator)source).parameters) parameters[p.Key] = p.Value;
        }
    }

    public class Animation : Behaviour { }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays over simulated time: a clip stops playing once its length has passed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Not clamped here, unlike Unity, which limits volume to 0..1.
        /// </summary>
        public float volume = 1;
        bool running;
        float startedAt, playedBefore;
        public readonly List<(AudioClip clip, float volume)> oneShots = new List<(AudioClip, float)>();
        public bool isPaused { get; private set; }

        public bool isPlaying => running && clip != null && playedBefore + Time.time - startedAt < clip.length;
        public void Play()
        {
            if (!isPaused) playedBefore = 0;
            isPaused = false;
            running = true;
            startedAt = Time.time;
        }
        public void Pause()
        {
            if (!running) return;
            playedBefore += Time.time - startedAt;
            running = false;
            isPaused = true;
        }
        public void Stop() { running = false; isPaused = false; playedBefore = 0; }
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1) => oneShots.Add((oneShot, volumeScale));
        internal override void CopyFrom(Component source)
        {
            base.CopyFrom(source);
            clip = ((AudioSource)source).clip;
            volume = ((AudioSource)source).volume;
        }
    }

    /// <summary>A fixed top-down projection: world x and z are screen x and y, one unit a pixel,
    /// centred on the camera.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => Engine.SceneObjects
            .Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// Rotation and field of view are ignored. With the camera at (0, 10, 0) and a 1280x720
        /// screen, world (100, 0, 50) maps to (740, 410, 10).
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) =>
            new Vector3(p.x - transform.position.x + Screen.width / 2f, p.z - transform.position.z + Screen.height / 2f, transform.position.y - p.y);

        public Vector3 ScreenToWorldPoint(Vector3 s) =>
            new Vector3(s.x - Screen.width / 2f + transform.position.x, transform.position.y - s.z, s.y - Screen.height / 2f + transform.position.z);

        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), new Vector3(0, -1, 0));
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        /// <summary>Hits the collider under the pointer, where there is one.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { collider = Engine.Under };
            return hit.collider != null;
        }
    }

    public class UnityException : System.Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
