// Stand-in for Unity's built-in components: SpriteRenderer, Animator (states given by the host from
// the animator controller asset), AudioSource, AudioClip, AudioListener, BoxCollider, CanvasGroup,
// Camera and ScriptableObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public bool flipX;
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        private List<(string name, float length, string next, (float time, string function)[] events)> states =
            new List<(string, float, string, (float, string)[])>();
        private string current;
        private float stateTime;
        [NonSerialized] private Dictionary<string, float> floats;

        /// <summary>Stand-in only: a state of the controller asset; the first added is the default.</summary>
        public void AddState(string name, float length, string next, params (float time, string function)[] events)
        {
            states.Add((name, length, next, events));
            current = current ?? name;
        }

        public void Play(string stateName)
        {
            current = stateName;
            stateTime = 0;
        }

        /// <summary>
        /// The value is only stored and nothing reads it; in Unity, parameters drive transitions
        /// and blend trees.
        /// </summary>
        public void SetFloat(string name, float value) => (floats = floats ?? new Dictionary<string, float>())[name] = value;

        /// <summary>
        /// layerIndex is ignored because there is one state list; Unity reads the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(current);

        private void Update()
        {
            var state = states.FirstOrDefault(s => s.name == current);
            if (state.name == null)
            {
                return;
            }
            var before = stateTime;
            stateTime += Time.deltaTime;
            foreach (var (time, function) in state.events.Where(e => e.time >= before && e.time < stateTime))
            {
                gameObject.SendMessage(function);
            }
            if (state.next != null && current == state.name && stateTime >= state.length)
            {
                Play(state.next);
            }
        }
    }

    public class AudioClip : Object
    {
        /// <summary>Stand-in only: a blank clip of the given length.</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    /// <summary>A disabled source does not play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        [NonSerialized] private bool playing;
        [NonSerialized] private float startedAt;
        [NonSerialized] private float oneShotUntil = -1;

        public bool isPlaying => enabled && ((playing && (loop || clip == null || Time.time - startedAt < clip.length)) || Time.time < oneShotUntil);

        public void Play()
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                playing = true;
                startedAt = Time.time;
            }
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip oneShot)
        {
            if (enabled && gameObject.activeInHierarchy && oneShot != null)
            {
                oneShotUntil = Time.time + oneShot.length;
            }
        }

        internal override void OnEnabledChanged()
        {
            if (!enabled)
            {
                playing = false;
                oneShotUntil = -1;
            }
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Scale and rotation are ignored here, while Unity's world-space bounds include them.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position + center, size);
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Only the tag is checked; Unity's main is the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        /// <summary>An orthographic camera looking along z; screen centre is the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var unitsPerPixel = 2 * orthographicSize / Screen.height;
            var p = transform.position;
            // The given z comes back as the world z; Unity treats it as distance from the camera,
            // so z 10 from a camera at -10 gives 0.
            return new Vector3(p.x + (position.x - Screen.width / 2f) * unitsPerPixel, p.y + (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = (T)Activator.CreateInstance(typeof(T), true);
            Engine.FillSerializedFields(instance);
            instance.name = typeof(T).Name;
            return instance;
        }
    }
}
