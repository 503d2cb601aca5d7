// A plain stand-in for Unity's engine API (no renderer, no physics solver, no audio output):
// the components the scripts use, holding their state for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force, Impulse
    }

    /// <summary>
    /// Moved by its velocity each step, with a mass of 1; no gravity and no collisions are solved
    /// here.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity = velocity + force * (mode == ForceMode2D.Impulse ? 1 : Engine.step);
        }
    }

    public class Collider2D : Component
    {
    }

    public class Collision2D
    {
        public readonly GameObject gameObject;

        public Collision2D(GameObject other)
        {
            gameObject = other;
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    /// <summary>
    /// Keeps parameters and the state last played; no state machine runs, so triggers change
    /// nothing.
    /// </summary>
    public class Animator : Component
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        private string state;
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object value) && (bool)value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object value) ? (float)value : 0;
        public void SetTrigger(string name) { }
        public void Play(string stateName) => state = stateName;

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip[] clips = runtimeAnimatorController?.animationClips ?? new AnimationClip[0];
            AnimationClip clip = state == null && clips.Length > 0 ? clips[0] : Array.Find(clips, c => c.name == state);
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };
        }
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Component
    {
        public static Camera main => Engine.scene.Find(go => go.tag == "MainCamera" && go.GetComponent<Camera>() != null)?.GetComponent<Camera>();
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Stands in for the speaker: the clips played, in order, for the host to read and clear.
    /// </summary>
    public class AudioSource : Component
    {
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
