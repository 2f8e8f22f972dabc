// Stand-in for the Unity engine: renderers, materials, lights and particles, which keep their state (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture
        {
            get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; }
            set { textures["_MainTex"] = value; }
        }
        public void SetColor(string name, Color value) { colors[name] = value; }
        /// <summary>
        /// A name never set gives default(Color) with no message, whereas Unity logs an error when
        /// the material's shader has no such color property.
        /// </summary>
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : default(Color); }

        internal static Material Default() { return new Material { name = "Default-Material" }; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        bool ownMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        // The first use makes this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    m_Material = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : Material.Default();
                    ownMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; ownMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        [SerializeField] float m_Intensity = 1f;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] float m_Range = 10f;

        public float intensity { get { return m_Intensity; } set { m_Intensity = Mathf.Max(0f, value); } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float range { get { return m_Range; } set { m_Range = value; } }
    }

    // Live particles, each with its seconds left.
    sealed class ParticleSet
    {
        /// <summary>
        /// Each particle here is only its remaining lifetime. Unlike Unity's particles, it has no
        /// position, velocity, size or color, so startSize is stored but never applied to anything.
        /// </summary>
        readonly List<float> lives = new List<float>();
        internal int Count { get { return lives.Count; } }
        internal void Spawn(int n, float life) { for (int i = 0; i < n; i++) lives.Add(life); }
        internal void Age(float dt)
        {
            for (int i = lives.Count - 1; i >= 0; i--) { lives[i] -= dt; if (lives[i] <= 0f) lives.RemoveAt(i); }
        }
        internal void Clear() { lives.Clear(); }
    }

    // A Component in Unity; a Behaviour here so the engine steps it every frame.
    public class ParticleSystem : Behaviour
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] bool m_EnableEmission = true;
        [SerializeField] float m_EmissionRate = 10f;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] float m_StartSize = 1f;

        readonly ParticleSet particles = new ParticleSet();
        bool playing, emitting;
        float elapsed, pending;
        int playWake = -1, seenWakes;

        public float duration { get { return m_Duration; } internal set { m_Duration = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }

        public bool isPlaying { get { return playing; } }
        public int particleCount { get { return particles.Count; } }

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            yield return this;
            if (!withChildren) yield break;
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) yield return p;
        }

        public void Play(bool withChildren = true)
        {
            foreach (var p in Family(withChildren))
            {
                if (p.playing) continue;
                p.playing = p.emitting = true;
                p.elapsed = p.pending = 0f;
                p.playWake = p.wakes;
            }
        }
        // Emission ends; particles already out live on until their lifetime is spent.
        public void Stop(bool withChildren = true) { foreach (var p in Family(withChildren)) p.playing = p.emitting = false; }
        public void Clear(bool withChildren = true) { foreach (var p in Family(withChildren)) p.particles.Clear(); }
        public void Emit(int count) { particles.Spawn(count, m_StartLifetime); }

        protected internal override void EngineUpdate()
        {
            if (seenWakes != wakes)
            {
                // First update since waking: what ran before a sleep is gone; playOnAwake starts it again.
                seenWakes = wakes;
                if (playWake != wakes) { playing = emitting = false; particles.Clear(); }
                if (m_PlayOnAwake && !playing) Play(false);
            }
            float dt = Time.deltaTime;
            particles.Age(dt);
            if (!playing) return;
            if (emitting)
            {
                float span = m_Loop ? dt : Mathf.Min(dt, Mathf.Max(0f, m_Duration - elapsed));
                if (m_EnableEmission)
                {
                    pending += m_EmissionRate * span;
                    int n = (int)pending;
                    pending -= n;
                    particles.Spawn(n, m_StartLifetime);
                }
                elapsed += dt;
                if (elapsed >= m_Duration)
                {
                    if (m_Loop && m_Duration > 0f) elapsed %= m_Duration;
                    else emitting = false;
                }
            }
            if (!emitting && particles.Count == 0) playing = false;
        }
    }

    // Legacy particle emitter: Emit() sends out a burst; while `emit` is on it emits continuously.
    public class ParticleEmitter : Behaviour
    {
        [SerializeField] bool m_Emit = true;
        [SerializeField] float m_MinEmission = 50f;
        [SerializeField] float m_MaxEmission = 50f;
        [SerializeField] float m_MinEnergy = 3f;
        [SerializeField] float m_MaxEnergy = 3f;

        readonly ParticleSet particles = new ParticleSet();
        float pending;

        public bool emit { get { return m_Emit; } set { m_Emit = value; } }
        public int particleCount { get { return particles.Count; } }

        public void Emit() { particles.Spawn(Mathf.RoundToInt(Random.Range(m_MinEmission, m_MaxEmission)), Random.Range(m_MinEnergy, m_MaxEnergy)); }

        protected internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            particles.Age(dt);
            if (!m_Emit) return;
            pending += Random.Range(m_MinEmission, m_MaxEmission) * dt;
            int n = (int)pending;
            pending -= n;
            particles.Spawn(n, Random.Range(m_MinEnergy, m_MaxEnergy));
        }
    }
}
