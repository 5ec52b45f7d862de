// Stand-in for Unity's engine: materials, renderers, meshes, camera, colliders, particles and the
// animator. They keep their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, unlike Unity's Shader.Find, which returns null for a
        /// shader it can't find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal Renderer owner;

        public Material(Shader shader) { this.shader = shader; name = ""; }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        public void SetVector(string property, Vector4 value) => values[property] = value;
        public void SetFloat(string property, float value) => values[property] = value;

        public override string ToString() => $"{name} {color} {shader?.name}" +
            string.Concat(values.Select(v => string.Format(CultureInfo.InvariantCulture, " {0}={1}", v.Key, v.Value)));
    }

    public class Renderer : Behaviour
    {
        Material[] slots = new Material[0];

        public Material[] sharedMaterials
        {
            get => (Material[])slots.Clone();
            set => slots = (Material[])value.Clone();
        }

        public void GetSharedMaterials(List<Material> list)
        {
            list.Clear();
            list.AddRange(slots);
        }

        /// <summary>The first read gives this renderer its own copies of the materials, as in Unity.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < slots.Length; i++)
                    if (slots[i] != null && slots[i].owner != this)
                        slots[i] = new Material(slots[i]) { owner = this, name = slots[i].name + " (Instance)" };
                return sharedMaterials;
            }
            set => sharedMaterials = value;
        }

        public Material material
        {
            get => materials.FirstOrDefault();
            set
            {
                if (slots.Length == 0) slots = new Material[1];
                slots[0] = value;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public Vector3[] positions = new Vector3[0];

        public void SetPosition(int index, Vector3 position)
        {
            if (positions.Length < positionCount) Array.Resize(ref positions, positionCount);
            positions[index] = position;
        }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
    }

    public class Collider : Behaviour { }

    public class ParticleSystem : Component
    {
        internal bool emitting = true;
        public EmissionModule emission => new EmissionModule { system = this };

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    /// <summary>Stand-in only: what a state of the animator plays, given by the scene.</summary>
    public class AnimationClip
    {
        public float length;
        /// <summary>Sent to the animator's GameObject at the clip's end, as an animation event.</summary>
        public string endMessage;
        /// <summary>Each curve sets a float or bool field of a component; a bool is true from 0.5 up.</summary>
        public List<(Component target, string field, AnimationCurve curve)> curves = new List<(Component, string, AnimationCurve)>();
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        AnimationClip playing;
        string playingKey;
        float clipTime;

        /// <summary>Gives a trigger ("Appear") or a bool's value ("Inspecting=True") a clip.</summary>
        public void AddClip(string key, AnimationClip clip) => clips[key] = clip;

        public void SetTrigger(string name) => Play(name);

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            Play($"{name}={value}");
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        /// <summary>
        /// A trigger or bool value starts its registered clip at once and restarts it from zero,
        /// and a key with no clip is ignored. In Unity these calls only set controller parameters,
        /// which the state machine's transitions read.
        /// </summary>
        void Play(string key)
        {
            if (!clips.TryGetValue(key, out playing)) return;
            playingKey = key;
            clipTime = 0;
        }

        void Update()
        {
            if (playing == null) return;
            clipTime = Math.Min(clipTime + Time.deltaTime, playing.length);
            foreach (var (target, field, curve) in playing.curves)
            {
                var f = Engine.Fields(target.GetType()).First(x => x.Name == field);
                float v = curve.Evaluate(clipTime);
                f.SetValue(target, f.FieldType == typeof(bool) ? v >= 0.5f : v);
            }
            if (clipTime + 1e-4f < playing.length) return;
            var ended = playing;
            playing = null;
            playingKey = null;
            if (ended.endMessage != null) gameObject.SendMessage(ended.endMessage);
        }

        public override string ToString() =>
            string.Join(" ", bools.Select(b => $"{b.Key}={b.Value}")) + (playingKey != null ? $" playing {playingKey}" : "");
    }
}
