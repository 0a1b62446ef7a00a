/*
 * Each frame casts a ray up to 1000 units along the aim's forward axis against enemyMask, trigger
 * colliders included. On a hit it turns gatling emission on and tints the aim red; otherwise it
 * turns emission off and tints the aim grey.
 */
using UnityEngine;

public class ShootController : MonoBehaviour {

    public GameObject aim;
    Transform aimTrans;
    Material aimMat;

    public ParticleSystem[] gatlingParticle;
    public LayerMask enemyMask;

    Color idleAimColor, attackAimColor;

    void Start() 
    {
        aimTrans = aim.transform;
        // sharedMaterial, so tint changes apply to every renderer using this material.
        aimMat = aim.GetComponent<Renderer>().sharedMaterial;

        idleAimColor = Color.gray;
        // Both tints are half transparent.
        idleAimColor.a = 0.5f;

        attackAimColor = Color.red;
        attackAimColor.a = 0.5f;


        foreach(ParticleSystem particle in gatlingParticle)
        {
            particle.emissionRate = 0;
            aimMat.SetColor("_TintColor", idleAimColor);
        }
    } 

	void Update ()
    {


        if (Physics.Raycast(aimTrans.position, aimTrans.forward, 1000, enemyMask, QueryTriggerInteraction.Collide))
        {
            foreach (ParticleSystem particle in gatlingParticle)
            {
                particle.emissionRate = 2;
                aimMat.SetColor("_TintColor", attackAimColor);
            }
        }
        else 
        {
            foreach (ParticleSystem particle in gatlingParticle)
            {
                particle.emissionRate = 0;
                aimMat.SetColor("_TintColor", idleAimColor);
            }
        }
	}
}
