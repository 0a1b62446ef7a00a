/*
 * Checks in simulated time that the shared particle helpers place, move and expire particles as
 * asked. It also checks that the pilot's animator gets the IK targets and pose parameters the game
 * sets. All reads a system's particles for inspection, and Pilot builds an inactive pilot rig
 * before its controller is made.
 */
using UnityEngine;
using Xunit;

public class EffectTests : GameTest
{
    /// <summary>
    /// Sizing the array to particleCount lets GetParticles fill it exactly, with no default entries
    /// left over.
    /// </summary>
    static ParticleSystem.Particle[] All(ParticleSystem system)
    {
        ParticleSystem.Particle[] array = new ParticleSystem.Particle[system.particleCount];
        system.GetParticles(array);
        return array;
    }

    [Fact]
    public void ParticleControllerEmitsIntoItsSharedSystems()
    {
        Level();
        Assert.Contains(portal.GetComponentsInChildren<ParticleSystem>(), p => p.transform.parent == portal.transform);
        particles.AddExplosionEffect(new Vector3(1, 2, 3), particles.glowParticle, 5);
        Assert.All(All(particles.glowParticle), p => Assert.Equal(new Vector3(1, 2, 3), p.position));

        // The velocity (0,0,10) is expected to carry each particle to z near 5 after 0.5 s, and
        // all of them should be gone by 1.05 s.
        particles.AddDynamicParticleEffect(Vector3.zero, particles.smokeParticle, 2, new Vector3(0, 0, 10), 1);
        Run(0.5f);
        Assert.All(All(particles.smokeParticle), p => Assert.Equal(5, p.position.z, 1));
        Run(0.55f);
        Assert.Equal(0, particles.smokeParticle.particleCount);

        Mesh mesh = new Mesh { vertices = new[] { new Vector3(1, 0, 0) } };
        // The single vertex (1,0,0) on a model at (0,0,5) is expected to yield particles at
        // (1,0,5).
        particles.AddParticleEffectOnMesh(Obj("Model", new Vector3(0, 0, 5)).transform, mesh, particles.shieldParticle, 3);
        Assert.All(All(particles.shieldParticle), p => Assert.Equal(new Vector3(1, 0, 5), p.position));

        // The overloads differ: the first sets color, size 2 and lifetime 4, with Color.red
        // arriving as Color32(255,0,0,255). The second sets size 1, lifetime 3 and a rotation.
        particles.AddParticleEffect(new Vector3(1, 1, 1), particles.lightningParticle, 1, 2, 4, Color.red);
        particles.AddParticleEffect(Vector3.zero, particles.lightningParticle, 1, 0, 3, new Vector3(0, 90, 0));
        ParticleSystem.Particle[] both = All(particles.lightningParticle);
        Assert.Equal(new Color32(255, 0, 0, 255), both[0].color);
        Assert.Equal(2, both[0].size);
        Assert.Equal(4, both[0].remainingLifetime);
        Assert.Equal(1, both[1].size);
        Assert.Equal(3, both[1].remainingLifetime);
        Assert.Equal(new Vector3(0, 90, 0), both[1].rotation3D);
    }

    /// <summary>
    /// Helm, handle and joystick each get a grip child one unit up, and their world positions are
    /// the expected IK targets. Ship speed and projected steering are fixed before the controller
    /// is made.
    /// </summary>
    PilotController Pilot(bool ik, bool menu = false)
    {
        Level();
        Make<WalkerCreator>(w => w.menu = menu);
        ship.speed = 10;
        ship.project = new Vector2(0.5f, 0);
        GameObject go = Obj("Pilot");
        go.SetActive(false);
        go.AddComponent<Animator>();
        return Make<PilotController>(p =>
        {
            p.mainMove = ship;
            p.addIK = ik;
            p.weightLeftHand = p.weightRightHand = 1;
            p.helm = Obj("Helm", new Vector3(1, 0, 0), go.transform).transform;
            p.handle = Obj("Handle", new Vector3(-1, 0, 0), go.transform).transform;
            p.shootJoystick = Obj("Joystick", new Vector3(0, -1, 0), go.transform).transform;
            foreach (Transform t in new[] { p.helm, p.handle, p.shootJoystick })
                Obj("Grip", new Vector3(0, 1, 0), t);
        }, go);
    }

    [Fact]
    public void PilotHandsFollowHelmAndHandleAsTheShipSteersAndSpeeds()
    {
        PilotController pilot = Pilot(true);
        Animator animator = pilot.GetComponent<Animator>();
        Run(0.05f);
        // The handle's expected -17.5 degree tilt is written as 342.5 because euler angles read
        // back in the 0–360 range.
        Assert.Equal(20, pilot.helm.localEulerAngles.y, 1);
        Assert.Equal(360 - 17.5f, pilot.handle.localEulerAngles.z, 1);
        Assert.Equal(pilot.helm.GetChild(0).position, animator.GetIKPosition(AvatarIKGoal.RightHand));
        Assert.Equal(pilot.handle.GetChild(0).position, animator.GetIKPosition(AvatarIKGoal.LeftHand));
        pilot.PrepareToShoot();
        Run(2.2f);
        Assert.Equal(pilot.shootJoystick.GetChild(0).position, animator.GetIKPosition(AvatarIKGoal.RightHand));
    }

    [Fact]
    public void PilotWithoutIkTakesRandomPosesTheActionPanelOnSpaceAndItsStates()
    {
        PilotController pilot = Pilot(false);
        Animator animator = pilot.GetComponent<Animator>();
        Run(0.05f);
        Assert.Equal(1, animator.GetFloat("partState"));
        Host.PressKeys(KeyCode.Space);
        Run(0.05f);
        Assert.True(animator.GetBool("actionPanel"));
        Run(4.6f);
        Assert.True(animator.GetBool("relax"));
        // Relax poses are expected in sevenths, and after 8 more seconds only 5/7 or 6/7.
        // Reactions are expected in thirds.
        Assert.Contains(animator.GetFloat("relaxNum"), new[] { 1f / 7, 2f / 7, 3f / 7, 4f / 7, 1f });
        pilot.StartReactionAnim(true);
        pilot.StartEndStateAnim();
        pilot.StartResultStateAnim(3);
        pilot.StartThink();
        Run(0.6f);
        Assert.Contains(animator.GetFloat("reactionNum"), new[] { 2f / 3, 1f });
        Assert.True(animator.GetBool("reaction") && animator.GetBool("end") && animator.GetBool("result"));
        Assert.Equal(1, animator.GetFloat("resultNum"));
        Run(8);
        Assert.Contains(animator.GetFloat("relaxNum"), new[] { 5f / 7, 6f / 7 });
        // Shooting is expected to drop the right-hand IK weight to 0 within 0.6 s.
        pilot.ShootStatePilot();
        Run(0.6f);
        Assert.Equal(0, pilot.weightRightHand);

        // The level is reloaded and the pilot rebuilt in menu mode, where a menu pose in thirds is
        // expected by 4.7 s.
        Application.LoadLevel("Test");
        animator = Pilot(false, true).GetComponent<Animator>();
        Run(4.7f);
        Assert.True(animator.GetBool("menu"));
        Assert.Contains(animator.GetFloat("menuNum"), new[] { 1f / 3, 2f / 3, 1f });
    }
}
