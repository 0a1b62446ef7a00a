/*
 * Tests small single-purpose scripts, most built alone with Make and run for a frame or a few
 * seconds: a material tint, a texture offset, a bonus hidden on hit, slider colour by value, which
 * layers remove an obstacle, tutorial tips hidden at start, a turret rotation that eases, and an
 * aim that fires only at an enemy. Each test checks the material, colour, transform or active
 * state the script leaves behind.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallScriptTests : GameTest
{
    [Fact]
    public void AdditiveMatControllTintsItsOwnMaterial()
    {
        Renderer rend = Obj("Glow").AddComponent<Renderer>();
        Material shared = rend.sharedMaterial = new Material();
        AdditiveMatControll tint = Make<AdditiveMatControll>(a => a.obj = rend.gameObject);
        tint.tintColor = Color.red;
        Run(0.05f);
        // Reading rend.material gives the renderer its own material, while the shared one keeps
        // the default colour, so the tint stays off the shared asset.
        Assert.Equal(Color.red, rend.material.GetColor("_TintColor"));
        Assert.Equal(default(Color), shared.GetColor("_TintColor"));
    }

    [Fact]
    public void BarrierHitHidesItsBonus()
    {
        GameObject bonus = Obj("Bonus");
        BarrierWithBonus barrier = Make<BarrierWithBonus>(b => b.BonusObj = bonus);
        barrier.gameObject.SendMessage("OnCollisionEnter", Hit(0));
        Assert.False(bonus.activeSelf);
    }

    [Fact]
    public void ShieldPlayerEffectMovesTheSharedTextureOffset()
    {
        GameObject shield = Obj("Shield");
        Material shared = shield.AddComponent<Renderer>().sharedMaterial = new Material();
        Make<ShieldPlayerEffect>(s => s.shieldObj = shield).offset = new Vector2(0.5f, 0.25f);
        Run(0.05f);
        // This script writes the shared material directly, unlike AdditiveMatControll.
        Assert.Equal(new Vector2(0.5f, 0.25f), shared.GetTextureOffset("_AnimTex"));
    }

    [Fact]
    public void SliderColorTakesTheColourForItsValue()
    {
        GameObject go = Obj("Slider");
        go.SetActive(false);
        Image[] images = { go.AddComponent<Image>(), Obj("Fill", default, go.transform).AddComponent<Image>() };
        // A value of 1.7 with two colours is expected to pick the second, green, for both the
        // slider's own image and its Fill child.
        go.AddComponent<Slider>().value = 1.7f;
        SliderColor colors = Make<SliderColor>(s => s.Colors = new[] { new Color32(255, 0, 0, 255), new Color32(0, 255, 0, 255) }, go);
        colors.changeColor();
        Assert.All(images, im => Assert.Equal(new Color(0, 1, 0), im.color));
    }

    [Fact]
    public void SimpleCollisionIsDestroyedOnlyByLayers0And12()
    {
        GameObject go = Obj("Rock");
        go.AddComponent<ObstacleObject>();
        go.AddComponent<SimpleCollision>();
        Level();
        go.SendMessage("OnCollisionEnter", Hit(5));
        Assert.True(go.activeSelf);
        go.SendMessage("OnCollisionEnter", Hit(12));
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void SceneMenuRefStartsWithTheTutorialTipsHidden()
    {
        // Every public field ending in _tutor gets its own object before activation; the test
        // expects seven such fields, all hidden after start-up.
        FieldInfo[] tips = Array.FindAll(typeof(SceneMenuRef).GetFields(), f => f.Name.EndsWith("_tutor"));
        SceneMenuRef menu = Make<SceneMenuRef>(m => Array.ForEach(tips, f => f.SetValue(m, Obj(f.Name))));
        Assert.Equal(7, tips.Length);
        Assert.All(tips, f => Assert.False(((GameObject)f.GetValue(menu)).activeSelf));
    }

    [Fact]
    public void RepeatRotationEasesTowardTheTargetYawOrBackToZero()
    {
        GameObject target = Obj("Target");
        target.transform.eulerAngles = new Vector3(0, 90, 0);
        GameObject go = Obj("Turret");
        go.transform.eulerAngles = new Vector3(10, 0, 0);
        // The turret starts with a 10 degree pitch; while rotating it reaches the target's 90
        // degree yaw within 2 s and keeps the pitch, and with isRotate off it returns to zero yaw
        // and zero pitch.
        RepeatRotation rotation = Make<RepeatRotation>(r => { r.target = target.transform; r.isRotate = true; }, go);
        Run(2);
        Assert.Equal(90, go.transform.eulerAngles.y, 0);
        Assert.Equal(10, go.transform.eulerAngles.x, 0);
        rotation.isRotate = false;
        Run(2);
        Assert.Equal(0, go.transform.localEulerAngles.y, 0);
        Assert.Equal(0, go.transform.localEulerAngles.x, 0);
    }

    [Fact]
    public void ShootControllerFiresOnlyWhileAnEnemyIsInTheLineOfAim()
    {
        GameObject aim = Obj("Aim");
        Material mat = aim.AddComponent<Renderer>().sharedMaterial = new Material();
        ParticleSystem gatling = Obj("Gatling").AddComponent<ParticleSystem>();
        GameObject enemy = Obj("Enemy", new Vector3(0, 0, 50));
        enemy.layer = 8;
        enemy.AddComponent<SphereCollider>().radius = 2;
        GameObject wall = Obj("Wall", new Vector3(0, 0, 20));
        wall.AddComponent<SphereCollider>();
        // Mask 1 << 8 selects layer 8, the enemy's layer; a layer 0 wall stands 20 units ahead on
        // the same line, yet firing is still expected.
        Make<ShootController>(s => { s.aim = aim; s.gatlingParticle = new[] { gatling }; s.enemyMask = 1 << 8; });
        Run(0.05f);
        Assert.Equal(2, gatling.emissionRate);
        Assert.Equal(new Color(1, 0, 0, 0.5f), mat.GetColor("_TintColor"));
        // With the enemy hidden, the gatling stops emitting and the aim tint turns grey.
        enemy.SetActive(false);
        Run(0.05f);
        Assert.Equal(0, gatling.emissionRate);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), mat.GetColor("_TintColor"));
    }
}
