// Stand-in for the Unity engine's built-in components: rendering, audio, animation and particles are
// plain state holders (no renderer, no sound); Camera converts between screen, viewport and world from
// Screen size, field of view and its transform; Collider has world bounds from its transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class RenderTexture : Texture { }
    public class ParticleEmitter : Component { }
    public class Collision { }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Vector2 mainTextureOffset;
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            mainTextureOffset = source.mainTextureOffset;
        }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool instanced;
        // As in Unity, the first use of .material gives this renderer its own copy.
        public Material material
        {
            get
            {
                if (!instanced) { sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material(); instanced = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; instanced = true; }
        }
    }
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TextMesh : Component { public string text = ""; }
    public class GUIText : Behaviour { public string text = ""; }
    public class GUITexture : Behaviour { public Rect pixelInset; }
    public class Light : Behaviour { public int cullingMask = -1; }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public Rect rect = new Rect(0, 0, 1, 1);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int renderCount;

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return rect.width * Screen.width / Math.Max(1f, rect.height * Screen.height); } }
        Vector3 ViewportDirection(float vx, float vy)
        {
            return new Vector3((2 * vx - 1) * TanHalf * Aspect, (2 * vy - 1) * TanHalf, 1);
        }
        Vector3 ScreenToViewport(Vector3 p)
        {
            return new Vector3((p.x / Screen.width - rect.x) / rect.width, (p.y / Screen.height - rect.y) / rect.height, p.z);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewport(position);
            // The ray starts at the camera's position here, whereas Unity starts it on the near
            // clip plane. Only a perspective view is modelled.
            return new Ray(transform.position, transform.rotation * ViewportDirection(v.x, v.y));
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewportDirection(position.x, position.y) * position.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewport(position)); }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(local.z) < 1e-6f) return new Vector3(0.5f, 0.5f, 0);
            return new Vector3((local.x / (local.z * TanHalf * Aspect) + 1) / 2, (local.y / (local.z * TanHalf) + 1) / 2, local.z);
        }
        /// <summary>
        /// Render only counts the call, while Unity draws the camera's view into its target.
        /// </summary>
        public void Render() { renderCount++; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center, size = Vector3.one;
        public Bounds bounds
        {
            get
            {
                Vector3 h = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    b.Encapsulate(new Bounds(corner, Vector3.zero));
                }
                return b;
            }
        }
    }
    public class BoxCollider : Collider { }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Force and Impulse both change velocity at once by force/mass, and Acceleration and
            // VelocityChange both change it by force. Unity scales Force and Acceleration by the
            // fixed time step and applies every mode in its next physics step.
            velocity += mode == ForceMode.Impulse || mode == ForceMode.Force ? force / mass : force;
        }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class AnimationClip : Object
    {
        public float length = 1;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        internal float start = float.NegativeInfinity;
        public float length { get { return clip.length; } }
        public float time
        {
            get { return Time.time - start; }
            set { start = Time.time - value; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public List<AnimationState> states = new List<AnimationState>();
        AnimationState current;
        Queue<string> queued = new Queue<string>();

        public void AddClip(AnimationClip clip, string newName)
        {
            clip.name = newName;
            states.Add(new AnimationState { clip = clip, name = newName });
            if (this.clip == null) this.clip = clip;
        }
        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

        void Advance()
        {
            while (current != null && Time.time >= current.start + current.length && queued.Count > 0)
            {
                AnimationState next = this[queued.Dequeue()];
                if (next == null) continue;
                next.start = current.start + current.length;
                current = next;
            }
        }
        public bool isPlaying { get { Advance(); return current != null && Time.time < current.start + current.length; } }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            queued.Clear();
            s.start = Time.time;
            current = s;
            return true;
        }
        public void PlayQueued(string animation)
        {
            if (!isPlaying) Play(animation); else queued.Enqueue(animation);
        }
        public void Stop() { current = null; queued.Clear(); }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10;
        public bool isPlaying;
        /// <summary>
        /// Play only sets the flag and no particles are emitted, unlike Unity.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public enum AudioVelocityUpdateMode { Auto, Fixed, Dynamic }

    public class AudioClip : Object
    {
        public int samples, frequency = 44100;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0; } }

        internal static AudioClip FromWav(string name, byte[] data)
        {
            AudioClip clip = new AudioClip { name = name };
            int channels = 1, blockAlign = 2;
            for (int pos = 12; pos + 8 <= data.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(data, pos, 4);
                int size = BitConverter.ToInt32(data, pos + 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(data, pos + 10);
                    clip.frequency = BitConverter.ToInt32(data, pos + 12);
                    blockAlign = Math.Max(1, (int)BitConverter.ToInt16(data, pos + 20));
                }
                else if (id == "data")
                {
                    clip.samples = Math.Min(size, data.Length - pos - 8) / blockAlign;
                    break;
                }
                pos += 8 + size + (size & 1);
            }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, dopplerLevel = 1;
        public bool playOnAwake = true;
        public AudioVelocityUpdateMode velocityUpdateMode;
        public AudioMixerGroup outputAudioMixerGroup;
        float playStart = float.NegativeInfinity;

        public void Play() { playStart = Time.time; }
        public void Stop() { playStart = float.NegativeInfinity; }
        /// <summary>
        /// Playback is timed by scaled Time.time, so at timeScale 0 a clip never ends, while
        /// Unity's audio goes on playing in real time.
        /// </summary>
        public bool isPlaying { get { return clip != null && Time.time >= playStart && Time.time < playStart + clip.length; } }
        public int timeSamples
        {
            get { return isPlaying ? (int)((Time.time - playStart) * clip.frequency) : 0; }
            set { if (clip != null) playStart = Time.time - (float)value / clip.frequency; }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    // An AudioMixer placeholder lists its group names, one a line.
    public class AudioMixer : Object
    {
        public List<AudioMixerGroup> groups;
        public Dictionary<string, float> values = new Dictionary<string, float>();
        public AudioMixer(string name, IEnumerable<string> groupNames)
        {
            this.name = name;
            groups = groupNames.Where(g => g.Trim() != "").Select(g => new AudioMixerGroup { name = g.Trim() }).ToList();
        }
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(g => g.name.StartsWith(subPath)).ToArray();
        }
        /// <summary>
        /// Any name is accepted and true is returned, whereas Unity's SetFloat returns false for a
        /// name that is not an exposed parameter. GetFloat here finds only values set before.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}
