using UnityEngine;

public class ObstacleObject : MonoBehaviour
{
    // Damage to the ship; for mines, the ammo or engines taken away. Below 0 it heals.
    public int damage = 1;
    public ObstacleType obstacleType;
    public SoundTypes CollisionSound;

    /// <summary>
    /// Explodes at the point and is deactivated, so pooled objects can come back with SetActive.
    /// </summary>
    public void MyDestroy(Vector3 point)
    {
        ParticleController.GetInstance().AddExplosionEffect(point, ParticleController.GetInstance().debrisBombParticle, 30);
        if (CollisionSound != SoundTypes.none)
        {
            SoundController.GetInstance().Play(CollisionSound);
        }
        gameObject.SetActive(false);
    }

    public void MyDestroy()
    {
        MyDestroy(transform.position);
    }

    public void MySetActive(bool value)
    {
        gameObject.SetActive(value);
    }
}
