// Stand-in for the engine's built-in components (Animator, audio, particles, renderers, Camera, CanvasGroup) and UnityEngine.Events:
// with no renderer or mixer here, each keeps what it was told so that it can be read back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<AvatarIKGoal, Vector3> _ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        readonly Dictionary<AvatarIKGoal, Quaternion> _ikRotations = new Dictionary<AvatarIKGoal, Quaternion>();
        readonly Dictionary<AvatarIKGoal, float> _ikPositionWeights = new Dictionary<AvatarIKGoal, float>(), _ikRotationWeights = new Dictionary<AvatarIKGoal, float>();
        [field: NonSerialized] public string currentState { get; private set; }

        public void Play(string stateName) => currentState = stateName;
        /// <summary>
        /// Any parameter name is stored and read back here. Unity warns when the controller has no
        /// such parameter, and it sets nothing.
        /// </summary>
        public void SetBool(string name, bool value) => _bools[name] = value;
        public bool GetBool(string name) => Get(_bools, name, false);
        // No state machine consumes a trigger here, so it stays set, and reads like a bool as in the engine.
        public void SetTrigger(string name) => _bools[name] = true;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => Get(_floats, name, 0);

        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) => _ikPositions[goal] = position;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) => _ikRotations[goal] = rotation;
        public void SetIKPositionWeight(AvatarIKGoal goal, float weight) => _ikPositionWeights[goal] = weight;
        public void SetIKRotationWeight(AvatarIKGoal goal, float weight) => _ikRotationWeights[goal] = weight;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => Get(_ikPositions, goal, Vector3.zero);
        public Quaternion GetIKRotation(AvatarIKGoal goal) => Get(_ikRotations, goal, Quaternion.identity);
        public float GetIKPositionWeight(AvatarIKGoal goal) => Get(_ikPositionWeights, goal, 0);
        public float GetIKRotationWeight(AvatarIKGoal goal) => Get(_ikRotationWeights, goal, 0);
        static TV Get<TK, TV>(Dictionary<TK, TV> d, TK key, TV otherwise) => d.TryGetValue(key, out var v) ? v : otherwise;

        // The IK pass of layer 0, once a frame; scripts declare the message with or without the layer index.
        void Update()
        {
            // Sent every frame, whether or not there is an avatar or a layer with IK Pass. Unity
            // calls OnAnimatorIK only for layers whose IK Pass is enabled.
            gameObject.SendMessageToAll("OnAnimatorIK", 0);
            gameObject.SendMessageToAll("OnAnimatorIK");
        }
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> playedOneShots = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) { Debug.Log("PlayOneShot was called with a null AudioClip"); return; }
            playedOneShots.Add(clip);
            Debug.Log($"audio: {name} plays {clip.name}{(AudioListener.pause ? " (listener paused)" : "")}");
        }
    }

    public class ParticleSystem : Component
    {
        [field: NonSerialized] public int playCount { get; private set; }

        public void Play()
        {
            playCount++;
            Debug.Log($"particles: {name} plays");
        }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public Color color = Color.white;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var kv in source._floats) _floats[kv.Key] = kv.Value;
        }

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0;
    }

    public class Renderer : Component
    {
        /// <summary>
        /// Reading this gives the assigned material itself, so a change reaches every renderer that
        /// holds it. Unity's Renderer.material gives this renderer its own copy on first access,
        /// and sharedMaterial is the shared one.
        /// </summary>
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true, interactable = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void Invoke() { foreach (var call in _listeners.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (var call in _listeners.ToArray()) call(arg0); }
    }
}
