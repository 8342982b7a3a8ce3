// Stand-in for the engine's rendering, animation and sound components: nothing is drawn or heard;
// each keeps what it was told (sprite, colour, clip, state), and the Animator's state time runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Fixed pixel sizes, whereas Unity reports the size of the camera's actual render target.
        /// </summary>
        public int pixelWidth = 1242;
        public int pixelHeight = 2208;

        public static Camera main
        {
            get
            {
                // Any active object tagged MainCamera that has a Camera counts here, even if that
                // Camera is disabled, whereas Unity returns only an enabled camera.
                foreach (GameObject go in Engine.Objects())
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null) return c;
                    }
                return null;
            }
        }

        float HalfWidth { get { return orthographicSize * pixelWidth / pixelHeight; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Camera rotation and projection type are ignored, so this maps an unrotated
            // orthographic view only, while Unity uses the camera's full transform and projection.
            Vector3 d = position - transform.position;
            return new Vector3((d.x / HalfWidth + 1f) / 2f * pixelWidth, (d.y / orthographicSize + 1f) / 2f * pixelHeight, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x / pixelWidth * 2f - 1f) * HalfWidth, c.y + (position.y / pixelHeight * 2f - 1f) * orthographicSize, c.z + position.z);
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>Every state lasts one second; normalizedTime grows by deltaTime x speed.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        float normalizedTime;
        int lastFrame = -1;

        /// <summary>
        /// The state name is ignored and only the time restarts, whereas Unity switches to the
        /// named state.
        /// </summary>
        public void Play(string stateName)
        {
            normalizedTime = 0f;
            lastFrame = Time.frameCount;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Tick();
            return new AnimatorStateInfo { normalizedTime = normalizedTime };
        }

        void Tick()
        {
            if (lastFrame < 0) lastFrame = Time.frameCount;
            if (Time.frameCount == lastFrame) return;
            normalizedTime += Time.deltaTime * speed * (Time.frameCount - lastFrame);
            lastFrame = Time.frameCount;
        }

        internal void Restart()
        {
            normalizedTime = 0f;
            lastFrame = Time.frameCount;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip c) { }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Evaluates linearly between its keys.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
    }

    /// <summary>No network here: every request ends at once with an error.</summary>
    public class WWW : IDisposable
    {
        public WWW(string url, WWWForm form) { }
        public bool isDone { get { return true; } }
        public string text { get { return ""; } }
        public void Dispose() { }
    }
}
