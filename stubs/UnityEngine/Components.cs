// Stand-in for the game engine's built-in components (not the engine itself): sound, GUI elements,
// rendering, cameras, physics, animation and particles, kept plain. Nothing is drawn or simulated;
// sounds, movies and particles print a line.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;

        /// <summary>
        /// Only logs a line here, and nothing while mute is set; Unity plays the clip, and a muted
        /// source still plays, only silently.
        /// </summary>
        public void Play() { if (!mute) Host.Print("sound: " + (clip ? clip.name : name)); }
        public void Stop() { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Host.Print("sound: " + clip.name); }
    }

    public class GUIElement : Behaviour
    {
        /// <summary>The element's rectangle on the screen, in pixels, set by the scene.</summary>
        public Vector2 screenCenter, screenSize;

        public Rect GetScreenRect()
        {
            return new Rect(screenCenter.x - screenSize.x / 2, screenCenter.y - screenSize.y / 2, screenSize.x, screenSize.y);
        }

        public bool HitTest(Vector3 screenPosition)
        {
            Rect r = GetScreenRect();
            return screenPosition.x >= r.x && screenPosition.x <= r.x + r.width
                && screenPosition.y >= r.y && screenPosition.y <= r.y + r.height;
        }
    }

    public class GUITexture : GUIElement
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture;
    }

    public class GUIText : GUIElement
    {
        public string text = "";
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class Material : Object { }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        Material[] materialList = new Material[0];

        public Material[] materials
        {
            get { return (Material[])materialList.Clone(); }
            set { materialList = (Material[])value.Clone(); }
        }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { Host.drawnMeshes++; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public bool isOrthoGraphic;

        /// <summary>The camera rendering right now: none, since nothing renders.</summary>
        public static Camera current { get { return null; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public ContactPoint[] contacts;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        /// <summary>
        /// The position and the body's mass are ignored here: the force times the frame time goes
        /// straight into the velocity, with no turning. Unity divides by mass and adds torque when
        /// the point is off the centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) { velocity += force * Time.deltaTime; }
    }

    /// <summary>Moves over flat ground at y = 0.</summary>
    public class CharacterController : Collider
    {
        /// <summary>
        /// Grounded here means standing at or below y = 0; Unity's flag tells whether the last Move
        /// touched ground below.
        /// </summary>
        public bool isGrounded { get { return transform.position.y <= 0; } }

        public void Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            if (p.y < 0) p.y = 0;
            transform.position = p;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1;
        public float time;
        /// <summary>Set by the scene; a plain second otherwise.</summary>
        public float length = 1;
        internal bool playing;
    }

    /// <summary>Plays named states that advance with scaled time and stop after their length.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in states) if (s.name == name) return s;
                AnimationState state = new AnimationState { name = name };
                states.Add(state);
                return state;
            }
        }

        public bool isPlaying { get { return states.Exists(s => s.playing); } }

        public void Play() { Play(states.Count > 0 ? states[0].name : "default"); }

        /// <summary>Stops the others; a state already playing goes on without rewinding.</summary>
        public void Play(string name)
        {
            AnimationState state = this[name];
            foreach (AnimationState s in states) if (s != state) s.playing = false;
            if (!state.playing) state.time = 0;
            state.playing = true;
        }

        /// <summary>
        /// Switches at once in this stub, and fadeLength is ignored; Unity blends the states over
        /// fadeLength seconds.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { Play(name); }

        public void Stop() { foreach (AnimationState s in states) s.playing = false; }

        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

        internal void Advance(float deltaTime)
        {
            foreach (AnimationState s in states)
            {
                if (!s.playing) continue;
                s.time += deltaTime * s.speed;
                if (s.time >= s.length) s.playing = false;
            }
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
        public void Emit() { Host.Print("emit: " + name); }
    }

    public class ParticleSystem : Component
    {
        public void Play() { Host.Print("particles: " + name); }
    }
}
