// Stand-in for the Unity engine: sound, particles, animation, rendering, bodies and UI, each keeping
// what the game sets; there is no renderer or loudspeaker, so a sound played is a printed line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Component
    {
        public float pitch = 1, volume = 1;

        public void Play() => Host.output.WriteLine("sound: " + name);
    }

    public class ParticleSystem : Component
    {
        bool emitting = true, playing;

        public EmissionModule emission => new EmissionModule(this);

        public void Play() => playing = true;

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    /// <summary>
    /// Clips are names; it records the one playing.
    /// </summary>
    public class Animation : Component
    {
        string playing;

        /// <summary>
        /// fadeLength is ignored in this stub: the named clip takes over at once, whereas Unity
        /// blends into it over that many seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            playing = animation;
        }

        public void Stop() => playing = null;

        /// <summary>
        /// This stub's Sample does nothing, whereas Unity applies the current animation state to
        /// the object at once.
        /// </summary>
        public void Sample()
        {
        }
    }

    public class AnimationClip : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        float[] blendShapeWeights;

        public void SetBlendShapeWeight(int index, float value)
        {
            if (index >= (blendShapeWeights?.Length ?? 0))
            {
                Array.Resize(ref blendShapeWeights, index + 1);
            }
            blendShapeWeights[index] = value;
        }
    }

    public class Rigidbody : Component
    {
        Vector3 torque;

        public void AddTorque(Vector3 torque) => this.torque += torque;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}
