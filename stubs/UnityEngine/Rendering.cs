// Stand-in for the Unity engine (UnityEngine, UnityEngine.Video): camera, renderers, animator,
// audio and video, plainly: nothing is drawn and no sound is heard; a sound that starts prints
// "[sound] NAME". It is not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.LiveComponents(typeof(Camera)))
                    if (((Camera)c).enabled && c.CompareTag("MainCamera"))
                        return (Camera)c;
                return null;
            }
        }

        public float aspect
        {
            get { return Screen.width * rect.width / (Screen.height * rect.height); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = (position.x - rect.x * Screen.width) / (rect.width * Screen.width) * 2 - 1;
            float ny = (position.y - rect.y * Screen.height) / (rect.height * Screen.height) * 2 - 1;
            Vector3 p = transform.position;
            // This is always an unrotated orthographic view, and position.z comes back unchanged
            // as the world z, whereas Unity treats it as a distance in front of the camera.
            return new Vector3(p.x + nx * orthographicSize * aspect, p.y + ny * orthographicSize, position.z);
        }

        internal bool Sees(Vector3 point)
        {
            Vector3 p = transform.position;
            return Math.Abs(point.x - p.x) <= orthographicSize * aspect && Math.Abs(point.y - p.y) <= orthographicSize;
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Material : Object
    {
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        public Vector2 mainTextureOffset;

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            mainTextureOffset = source.mainTextureOffset;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds;

        public Sprite(Vector2 size)
        {
            bounds = new Bounds(Vector3.zero, size);
        }
    }

    public class Renderer : Behaviour
    {
        static readonly Material spritesDefault = new Material("Sprites-Default");

        public Material sharedMaterial = spritesDefault;
        [NonSerialized] Material instance;
        [NonSerialized] bool visible;

        /// <summary>This renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (instance == null)
                    sharedMaterial = instance = new Material(sharedMaterial);
                return instance;
            }
            set
            {
                sharedMaterial = instance = value;
            }
        }

        /// <summary>OnBecameVisible the first frame the renderer's position is in Camera.main's view.</summary>
        internal static void UpdateVisibility()
        {
            Camera cam = Camera.main;
            if (!cam)
                return;
            foreach (Component c in Engine.LiveComponents(typeof(Renderer)))
            {
                var r = (Renderer)c;
                bool sees = r.enabled && cam.Sees(r.transform.position);
                if (sees && !r.visible)
                    Engine.SendToObject(r.gameObject, "OnBecameVisible", null);
                r.visible = sees;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 5;
        /// <summary>
        /// It starts stopped until Play, while a Unity ParticleSystem with its default playOnAwake
        /// plays from the start.
        /// </summary>
        [NonSerialized] bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    /// <summary>Editor drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    /// <summary>Plain: the host gives it its clips; a trigger or Play of a clip's name makes that clip
    /// current, and the first clip is current until then.</summary>
    public class Animator : Behaviour
    {
        public AnimationClip[] clips = new AnimationClip[0];
        [NonSerialized] AnimationClip current;
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            Play(name);
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out object v) && v is bool b && b;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return parameters.TryGetValue(name, out object v) && v is float f ? f : 0;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            AnimationClip clip = Array.Find(clips, c => c.name == stateName);
            if (clip != null)
                current = clip;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = current ?? (clips.Length > 0 ? clips[0] : null);
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };
        }

        public bool IsInTransition(int layerIndex)
        {
            // Always false here, whereas Unity reports true while a transition between states
            // runs.
            return false;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        [NonSerialized] bool playing;
        [NonSerialized] float started;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.unscaledTime - started < clip.length); }
        }

        public void Play()
        {
            if (clip == null)
                return;
            playing = true;
            started = Time.unscaledTime;
            Heard(clip);
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>
        /// No temporary object is made here, unlike Unity, which creates one to play the clip at
        /// that position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
        {
            if (clip)
                Heard(clip);
        }

        /// <summary>
        /// The source's volume and the volume given to PlayClipAtPoint are ignored: only a listener
        /// volume of zero silences the printed line.
        /// </summary>
        static void Heard(AudioClip clip)
        {
            if (AudioListener.volume > 0)
                Engine.Print("[sound] " + clip.name);
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length;
    }

    /// <summary>Plays its clip while enabled and raises loopPointReached when the clip's length has
    /// passed.</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public VideoClip clip;
        [NonSerialized] bool playing;
        [NonSerialized] double time;

        public event EventHandler loopPointReached;

        public void Play()
        {
            playing = true;
        }

        void Start()
        {
            Play();
        }

        void Update()
        {
            if (!playing || clip == null)
                return;
            time += Time.unscaledDeltaTime;
            if (time < clip.length)
                return;
            playing = false;
            loopPointReached?.Invoke(this);
        }
    }
}
