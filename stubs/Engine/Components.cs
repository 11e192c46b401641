// Stand-in for the game engine's built-in components (UnityEngine): renderers and sprites, the
// animator with host-registered clips, the camera, plain 2D colliders and rigidbodies, audio and
// particles. Sounds are printed as one line each.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect;
        /// <summary>
        /// Bounds assume 100 pixels per unit and stay centred on the origin whatever the pivot,
        /// where Unity uses the sprite's pixels per unit and pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0));

        public Sprite(string name, float width = 100, float height = 100)
        {
            this.name = name;
            rect = new Rect(0, 0, width, height);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite(texture.name, rect.width, rect.height);
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public Material material = new Material();

        internal override Component CloneFor(GameObject owner)
        {
            Renderer r = (Renderer)base.CloneFor(owner);
            r.material = new Material { color = material.color };
            return r;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    /// <summary>
    /// Plays the clips that the host registered by state or trigger name: each clip has a length
    /// and animation events, method names called on the animator's object at their times.
    /// </summary>
    public class Animator : Behaviour
    {
        public sealed class Clip
        {
            public readonly float length;
            public readonly (float time, string method)[] events;
            public Clip(float length, (float, string)[] events) { this.length = length; this.events = events; }
        }

        Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
        Clip playing;
        float clipTime;
        public float speed = 1f;
        public AnimatorUpdateMode updateMode;

        /// <summary>Host side: the state played when the object becomes active.</summary>
        public string defaultState;

        /// <summary>The state or trigger that was played last.</summary>
        public string state { get; private set; }

        /// <summary>Host side: the clip that a state or trigger of this animator runs.</summary>
        public Animator AddClip(string stateOrTrigger, float length, params (float time, string method)[] events)
        {
            clips = new Dictionary<string, Clip>(clips) { [stateOrTrigger] = new Clip(length, events) };
            return this;
        }

        public void Play(string stateName) => Run(stateName);
        /// <summary>
        /// The layer argument is ignored in this stub.
        /// </summary>
        public void Play(string stateName, int layer) => Run(stateName);
        public void SetTrigger(string name) => Run(name);

        void Run(string name)
        {
            state = name;
            clips.TryGetValue(name, out playing);
            clipTime = 0f;
            if (playing != null && playing.events.Any(e => e.time <= 0f))
                Fire(-1f, 0f);
        }

        internal void Advance()
        {
            if (playing == null) return;
            float dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            if (dt <= 0) return;
            float from = clipTime;
            clipTime += dt;
            Clip clip = playing;
            Fire(from, clipTime);
            // A clip stops at its end and never loops here, unlike a looping clip in Unity.
            if (clip == playing && clipTime >= clip.length) playing = null;
        }

        void Fire(float from, float to)
        {
            Clip clip = playing;
            foreach (var e in clip.events)
            {
                if (e.time > from && e.time <= to && clip == playing && gameObject.activeInHierarchy)
                    Engine.SendMessage(gameObject, e.method);
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            Animator a = (Animator)base.CloneFor(owner);
            a.playing = null;
            return a;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
                return g ? g.GetComponent<Camera>() : null;
            }
        }

        float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Both conversions treat the camera as orthographic and unrotated, where Unity also
        /// handles perspective and rotation.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (s.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (s.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + s.z);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        /// <summary>
        /// Velocity changes only through AddForce here, with no gravity or drag, while a Unity
        /// Rigidbody2D falls under gravity by default.
        /// </summary>
        public void AddForce(Vector2 force) { velocity += force * (1f / mass) * Time.fixedDeltaTime; }
    }

    public abstract class Collider2D : Behaviour
    {
        /// <summary>
        /// Colliders are triggers by default in this stub, while in Unity isTrigger starts false.
        /// </summary>
        public bool isTrigger = true;
        public Vector2 offset;

        internal Vector2 center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            }
        }

        /// <summary>Half extents of the bounding box in world units.</summary>
        internal abstract Vector2 extents { get; }

        internal virtual bool Overlaps(Collider2D other)
        {
            if (this is CircleCollider2D a && other is CircleCollider2D b)
                return (a.center - b.center).magnitude <= a.worldRadius + b.worldRadius;
            // A box against a circle is tested by axis-aligned bounding boxes here, where Unity
            // tests the exact shapes.
            Vector2 d = center - other.center, e = extents + other.extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y;
        }

        internal bool Contains(Vector2 p)
        {
            Vector2 d = p - center, e = extents;
            return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }
        internal override Vector2 extents => new Vector2(worldRadius, worldRadius);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>The first collider on the ray from the origin, straight along the direction, within 20 units.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The ray is sampled every 0.05 units and stops after 20, whereas Unity's Raycast has
            // no length limit by default.
            for (float d = 0; d <= 20f; d += 0.05f)
            {
                Collider2D hit = Engine.CollidersAt(origin + direction * d).FirstOrDefault();
                if (hit) return new RaycastHit2D { collider = hit };
            }
            return new RaycastHit2D();
        }
    }

    public class Collision { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>Plays when enabled on an active object, as the engine does.</summary>
        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            isPlaying = true;
            Engine.Print("sound: " + (clip ? clip.name : name));
        }

        public void Stop()
        {
            if (isPlaying) Engine.Print("sound stopped: " + (clip ? clip.name : name));
            isPlaying = false;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Clear does nothing in this stub, while in Unity it removes the live particles.
        /// </summary>
        public void Clear(bool withChildren = true) { }
    }
}
