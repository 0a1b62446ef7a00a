// Stand-in for Unity's rendering and animation components, held as data only: nothing is drawn
// or animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material()
        {
        }

        public Material(Material source)
        {
            if (source == null)
                return;
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { colors.TryGetValue(property, out Color c); return c; }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { floats.TryGetValue(property, out float f); return f; }
        public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
        public Vector2 GetTextureOffset(string property) { offsets.TryGetValue(property, out Vector2 v); return v; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool instanced;

        /// <summary>
        /// The renderer's own copy of its shared material, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    instanced = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// Unity's Mesh.vertices returns a copy, but this stub hands out the array itself, so
        /// writing into it changes the mesh.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];

        public int vertexCount
        {
            get { return vertices.Length; }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class TextMesh : Component
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public enum AvatarIKGoal
    {
        LeftFoot,
        RightFoot,
        LeftHand,
        RightHand
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        readonly Dictionary<AvatarIKGoal, Quaternion> ikRotations = new Dictionary<AvatarIKGoal, Quaternion>();
        readonly Dictionary<AvatarIKGoal, float> ikPositionWeights = new Dictionary<AvatarIKGoal, float>();
        readonly Dictionary<AvatarIKGoal, float> ikRotationWeights = new Dictionary<AvatarIKGoal, float>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { floats.TryGetValue(name, out float f); return f; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bools.TryGetValue(name, out bool b); return b; }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) { ikPositions[goal] = position; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) { ikPositions.TryGetValue(goal, out Vector3 v); return v; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) { ikRotations[goal] = rotation; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float weight) { ikPositionWeights[goal] = weight; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float weight) { ikRotationWeights[goal] = weight; }
    }

    public class Animation : Behaviour
    {
        readonly List<string> queued = new List<string>();

        public void PlayQueued(string animation)
        {
            queued.Add(animation);
        }

        public bool IsPlaying(string name)
        {
            // Any name ever queued stays playing in this stub, whereas Unity reports a clip as
            // playing only while it actually runs.
            return queued.Contains(name);
        }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>
        /// The value at a time, straight between the keys around it and held past the ends.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    // Keys are joined by straight lines here. Unity interpolates with each key's
                    // tangents, and keys built from only a time and value get flat tangents, so
                    // its curve eases between them.
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class ParticleSystem : Component
    {
        List<Particle> particles = new List<Particle>();
        public float startLifetime = 5;
        public float startSize = 1;
        public float emissionRate = 10;

        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float startLifetime;
            public float size;
            public Color32 color;
            public Vector3 rotation3D;
            public float remainingLifetime;
        }

        public int particleCount
        {
            get { return particles.Count; }
        }

        public void Emit(int count)
        {
            if (!Runtime.particleSystems.Contains(this))
                Runtime.particleSystems.Add(this);
            for (int i = 0; i < count; i++)
                particles.Add(new Particle { position = transform.position, startLifetime = startLifetime, remainingLifetime = startLifetime, size = startSize, color = Color.white });
        }

        public int GetParticles(Particle[] array)
        {
            int n = System.Math.Min(array.Length, particles.Count);
            particles.CopyTo(0, array, 0, n);
            return n;
        }

        public void SetParticles(Particle[] array, int size)
        {
            particles = new List<Particle>(array);
            particles.RemoveRange(size, particles.Count - size);
        }

        internal void Age(float deltaTime)
        {
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.remainingLifetime -= deltaTime;
                p.position += p.velocity * deltaTime;
                if (p.remainingLifetime <= 0)
                    particles.RemoveAt(i);
                else
                    particles[i] = p;
            }
        }
    }
}
