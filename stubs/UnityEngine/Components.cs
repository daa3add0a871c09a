// Stand-in for the Unity engine's built-in components and assets (UnityEngine): camera, 2D circle
// triggers, 3D sphere colliders for ray casts, renderers, sprites, textures, audio, particles and
// GUIText. Nothing is drawn or heard: the start in example/ prints what would be.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect { get { return Screen.width / (float)Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (var go in Host.Objects)
                    if (go.live && go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null)
                        return go.GetComponent<Camera>();
                return null;
            }
        }

        /// <summary>
        /// Assumes an orthographic, unrotated camera, whereas Unity applies the camera's real
        /// projection and orientation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize * 2 / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = orthographicSize * 2 / Screen.height;
            var c = transform.position;
            return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    /// <summary>Every pair of overlapping circles on active objects is a trigger contact.</summary>
    public static class Physics2D
    {
        private static HashSet<(CircleCollider2D, CircleCollider2D)> _contacts = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        private static List<CircleCollider2D> Colliders()
        {
            return Host.ActiveComponents(typeof(CircleCollider2D)).Cast<CircleCollider2D>().Where(c => c.enabled).ToList();
        }

        /// <summary>
        /// Only circles are tested, from the transform's position with no offset, whereas Unity
        /// tests every enabled 2D collider shape.
        /// </summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return Colliders().Where(c => Vector2.Distance(c.transform.position, point) <= c.WorldRadius).ToArray<Collider2D>();
        }

        /// <summary>
        /// Neither an isTrigger flag nor a Rigidbody2D is needed here, whereas Unity sends trigger
        /// messages only when one collider is a trigger and one side has a Rigidbody2D.
        /// </summary>
        internal static void Simulate()
        {
            var circles = Colliders().Select(c => new { c, p = c.transform.position, r = c.WorldRadius }).OrderBy(e => e.p.x - e.r).ToList();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < circles.Count; i++)
            {
                var a = circles[i];
                for (int j = i + 1; j < circles.Count && circles[j].p.x - circles[j].r <= a.p.x + a.r; j++)
                {
                    var b = circles[j];
                    float dx = a.p.x - b.p.x, dy = a.p.y - b.p.y, r = a.r + b.r;
                    if (dx * dx + dy * dy <= r * r) now.Add(a.c.id < b.c.id ? (a.c, b.c) : (b.c, a.c));
                }
            }
            foreach (var pair in now) Notify(pair, _contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in _contacts)
                if (!now.Contains(pair) && pair.Item1 && pair.Item2) Notify(pair, "OnTriggerExit2D");
            _contacts = now;
        }

        private static void Notify((CircleCollider2D, CircleCollider2D) pair, string message)
        {
            if (!pair.Item1 || !pair.Item2) return;
            Host.SendToObject(pair.Item1.gameObject, message, pair.Item2);
            Host.SendToObject(pair.Item2.gameObject, message, pair.Item1);
        }
    }

    public class Collider : Behaviour { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public static class Physics
    {
        /// <summary>3D sphere colliders only: 2D colliders are not seen, as in Unity.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit>();
            foreach (SphereCollider s in Host.ActiveComponents(typeof(SphereCollider)))
            {
                if (!s.enabled) continue;
                var sc = s.transform.lossyScale;
                float r = s.radius * Math.Max(Math.Abs(sc.x), Math.Max(Math.Abs(sc.y), Math.Abs(sc.z)));
                var oc = ray.origin - s.transform.position;
                float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - r * r, disc = b * b - c;
                if (disc < 0) continue;
                // A collider that holds the ray's origin is not hit, as in Unity.
                float t = -b - (float)Math.Sqrt(disc);
                // Only collider is filled; point and distance stay at their defaults, whereas
                // Unity sets them for each hit.
                if (t >= 0 && t <= maxDistance) hits.Add(new RaycastHit { collider = s });
            }
            return hits.ToArray();
        }
    }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureScale = new Vector2(1, 1);
    }

    public class Sprite : Object
    {
        public Bounds bounds;

        /// <summary>The build: a blank sprite of the given world size.</summary>
        public Sprite(string name, float size = 1)
        {
            this.name = name;
            bounds = new Bounds(Vector3.zero, new Vector3(size, size, 0));
        }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            name = "texture";
        }

        /// <summary>
        /// Both do nothing here, whereas Unity stores the pixel and uploads the texture on Apply.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public class AudioClip : Object
    {
        public float length;

        /// <summary>The build: a silent clip of the given length in seconds.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private bool _playing;
        private float _started;

        /// <summary>True for the clip's length after Play, in unscaled time.</summary>
        public bool isPlaying { get { return _playing && clip != null && Time.realtimeSinceStartup < _started + clip.length; } }

        public void Play()
        {
            _playing = true;
            _started = Time.realtimeSinceStartup;
            Host.Events.Add("music " + clip);
        }

        public void Stop()
        {
            if (isPlaying) Host.Events.Add("stopped " + clip);
            _playing = false;
        }

        public void PlayOneShot(AudioClip clip) { Host.Events.Add("sound " + clip); }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// A system plays for a fixed 5 seconds from its time origin, which Play does not reset,
        /// whereas Unity uses the system's own duration and looping.
        /// </summary>
        private const float Duration = 5;
        private bool _playing;
        private float _started;

        public float time { get { return Time.time - _started; } set { _started = Time.time - value; } }
        public bool isPlaying { get { return _playing && time < Duration; } }
        public void Play() { _playing = true; }
        public void Stop() { _playing = false; }
    }

    public class GUIText : Behaviour
    {
        public string text;
        public Material material = new Material();
    }
}
