/*
 * Keeps one shared instance of each effect prefab under a container object, and lets other code
 * add bursts of particles to those systems at any position instead of spawning a new effect object
 * per event. Awake publishes the component in a static field. Start builds the container and
 * instantiates the prefabs, so the public ParticleSystem fields stay null until Start has run.
 * Each Add method follows one pattern: emit N particles, copy the system's whole live buffer out,
 * rewrite the last N entries, and write the buffer back. Only the portal effect is moved out of
 * the container, onto the scene's portal when one exists.
 */
using System;
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    private Transform ParticleContainer;
    public GameObject RocketPlayerExample;
    public GameObject RocketPlayerShooterExample;
    [SerializeField]
    private GameObject portalParticlePref;
    [SerializeField]
    private GameObject SimplyRocketPref;
    [SerializeField]
    private GameObject VaultRocketPref;
    [SerializeField]
    private GameObject PowerfulRocketPref;
    public GameObject PlasmaPlayerPref;
    [HideInInspector]
    public ParticleSystem vaultRocketParticle;
    [HideInInspector]
    public ParticleSystem simplyRocketParticle;
    [HideInInspector]
    public ParticleSystem powerfulRocketParticle;
    [SerializeField]
    private GameObject GlowParticlePref;
    [SerializeField]
    private GameObject GlowTurretParticlePref;
    [SerializeField]
    private GameObject DebrisBombParticlePref;
    [SerializeField]
    private GameObject DebrisEnemyParticlePref;
    [SerializeField]
    private GameObject DebrisTurretParticlePref;
    [SerializeField]
    private GameObject SparcleParticlePref;
    [SerializeField]
    private GameObject SparcleTurretParticlePref;
    [SerializeField]
    private GameObject LightningParticlePref;
    [SerializeField]
    private GameObject ShieldParticlePref;
    [SerializeField]
    private GameObject SmokeParticlePref;
    [SerializeField]
    private GameObject GatlingFlareParticlePref;
    [HideInInspector]
    public ParticleSystem glowParticle;
    [HideInInspector]
    public ParticleSystem glowTurretParticle;
    [HideInInspector]
    public ParticleSystem debrisBombParticle;
    [HideInInspector]
    public ParticleSystem debrisEnemyParticle;
    [HideInInspector]
    public ParticleSystem debrisTurretParticle;
    [HideInInspector]
    public ParticleSystem sparcleParticle;
    [HideInInspector]
    public ParticleSystem sparcleTurretParticle;
    [HideInInspector]
    public ParticleSystem lightningParticle;
    [HideInInspector]
    public ParticleSystem shieldParticle;
    [HideInInspector]
    public ParticleSystem smokeParticle;
    [HideInInspector]
    public ParticleSystem gatlingFlareParticle;
    public GameObject flareShotPref;
    public GameObject flareRocketShotPref;
    public GameObject plasmaExplosion;
    /// <summary>
    /// Set in Awake and read through GetInstance; a later ParticleController waking up replaces the
    /// earlier one.
    /// </summary>
    public static ParticleController _Instance;

    private void Awake()
    {
        _Instance = this;
    }

    private void Start()
    {
        // The container must exist before any InitParticle call, because each new instance is
        // parented under it.
        this.ParticleContainer = new GameObject("Particle Container").transform;
        this.vaultRocketParticle = this.InitParticle(this.VaultRocketPref);
        this.simplyRocketParticle = this.InitParticle(this.SimplyRocketPref);
        this.powerfulRocketParticle = this.InitParticle(this.PowerfulRocketPref);
        this.glowParticle = this.InitParticle(this.GlowParticlePref);
        this.glowTurretParticle = this.InitParticle(this.GlowTurretParticlePref);
        this.debrisBombParticle = this.InitParticle(this.DebrisBombParticlePref);
        this.debrisEnemyParticle = this.InitParticle(this.DebrisEnemyParticlePref);
        this.debrisTurretParticle = this.InitParticle(this.DebrisTurretParticlePref);
        this.sparcleParticle = this.InitParticle(this.SparcleParticlePref);
        this.sparcleTurretParticle = this.InitParticle(this.SparcleTurretParticlePref);
        this.lightningParticle = this.InitParticle(this.LightningParticlePref);
        this.shieldParticle = this.InitParticle(this.ShieldParticlePref);
        this.smokeParticle = this.InitParticle(this.SmokeParticlePref);
        this.gatlingFlareParticle = this.InitParticle(this.GatlingFlareParticlePref);
        // The portal effect gets no field; only its transform is kept, so it can be reparented
        // below.
        Transform portalParticle = this.InitParticle(this.portalParticlePref).transform;
        // With no portal in the scene settings, the portal effect stays under the particle
        // container.
        if (FindObjectOfType<SceneSettings>().portal != null)
        {
            portalParticle.parent = FindObjectOfType<SceneSettings>().portal.transform;
        }
    }

    public static ParticleController GetInstance()
    {
        return _Instance;
    }

    private void Update()
    {
    }

    /// <summary>
    /// Instantiates the prefab, parents it under the container and returns its ParticleSystem,
    /// which is null if the prefab's root carries none.
    /// </summary>
    private ParticleSystem InitParticle(GameObject pref)
    {
        GameObject particleObject = Instantiate(pref);
        particleObject.transform.parent = this.ParticleContainer;
        return particleObject.GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Emits particleAmount particles, then overrides position, velocity and both lifetimes on the
    /// newest ones. The loop walks back from the end of the buffer and treats those slots as the
    /// fresh particles. Example: 10 live particles and particleAmount 3 give a count of 13, and
    /// indices 12, 11 and 10 are rewritten. Setting remainingLifetime as well as startLifetime
    /// makes each particle live lifeTime seconds from now.
    /// </summary>
    public void AddDynamicParticleEffect(Vector3 position, ParticleSystem particleSys, int particleAmount, Vector3 velocity, float lifeTime)
    {
        particleSys.Emit(particleAmount);
        // Sized after Emit, so the array holds the older particles plus the new ones.
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSys.particleCount];
        particleSys.GetParticles(particles);
        for (int i = particles.Length - 1; i >= particles.Length - particleAmount; i--)
        {
            particles[i].position = position;
            particles[i].velocity = velocity;
            particles[i].startLifetime = lifeTime;
            particles[i].remainingLifetime = lifeTime;
        }
        // Writing back the full buffer with the current count leaves the older particles as they
        // were.
        particleSys.SetParticles(particles, particleSys.particleCount);
    }

    /// <summary>
    /// Places each of the particleCount new particles on a random vertex of the mesh, turned into
    /// world space through transModel. Random.Range with int bounds excludes the upper bound, so
    /// the index stays within 0 to vertexCount - 1.
    /// </summary>
    public void AddParticleEffectOnMesh(Transform transModel, Mesh mesh, ParticleSystem particleSys, int particleCount)
    {
        particleSys.Emit(particleCount);
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSys.particleCount];
        particleSys.GetParticles(particles);
        for (int i = particles.Length - 1; i >= particles.Length - particleCount; i--)
        {
            int vertexIndex = UnityEngine.Random.Range(0, mesh.vertexCount);
            particles[i].position = transModel.TransformPoint(mesh.vertices[vertexIndex]);
        }
        particleSys.SetParticles(particles, particleSys.particleCount);
    }

    /// <summary>
    /// A size or lifeTime of zero or less keeps the value the emitter gave each particle; position
    /// and colour are always overridden. Example: size 0 and lifeTime 2 keep the emitter's size but
    /// force a two-second life.
    /// </summary>
    public void AddParticleEffect(Vector3 position, ParticleSystem particleSys, int particleAmount, float size, float lifeTime, Color color)
    {
        particleSys.Emit(particleAmount);
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSys.particleCount];
        particleSys.GetParticles(particles);
        for (int i = particles.Length - 1; i >= particles.Length - particleAmount; i--)
        {
            if (size > 0f)
            {
                particles[i].size = size;
            }
            if (lifeTime > 0f)
            {
                particles[i].startLifetime = lifeTime;
                particles[i].remainingLifetime = lifeTime;
            }
            particles[i].position = position;
            particles[i].color = color;
        }
        particleSys.SetParticles(particles, particleSys.particleCount);
    }

    /// <summary>
    /// Works like the colour overload, but sets each new particle's rotation3D from the given
    /// vector instead of its colour.
    /// </summary>
    public void AddParticleEffect(Vector3 position, ParticleSystem particleSys, int particleAmount, float size, float lifeTime, Vector3 rotation)
    {
        particleSys.Emit(particleAmount);
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSys.particleCount];
        particleSys.GetParticles(particles);
        for (int i = particles.Length - 1; i >= particles.Length - particleAmount; i--)
        {
            if (size > 0f)
            {
                particles[i].size = size;
            }
            if (lifeTime > 0f)
            {
                particles[i].startLifetime = lifeTime;
                particles[i].remainingLifetime = lifeTime;
            }
            particles[i].position = position;
            particles[i].rotation3D = rotation;
        }
        particleSys.SetParticles(particles, particleSys.particleCount);
    }

    /// <summary>
    /// Adds position to each new particle's emitted position instead of replacing it, so the spread
    /// that the emitter's shape gave the burst is kept and shifted to that point.
    /// </summary>
    public void AddExplosionEffect(Vector3 position, ParticleSystem particleSys, int particleAmount)
    {
        particleSys.Emit(particleAmount);
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSys.particleCount];
        particleSys.GetParticles(particles);
        for (int i = particles.Length - 1; i >= particles.Length - particleAmount; i--)
        {
            particles[i].position += position;
        }
        particleSys.SetParticles(particles, particleSys.particleCount);
    }
}
