using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    public int hp = 1;
    public bool immune;

    /// <summary>
    /// Returns true when the hit kills the enemy. While immune nothing is taken.
    /// </summary>
    public bool GetDamage(int damage)
    {
        if (immune)
        {
            return false;
        }
        hp -= damage;
        if (hp <= 0)
        {
            Kill();
            return true;
        }
        return false;
    }

    public void Kill()
    {
        ParticleController.GetInstance().AddExplosionEffect(transform.position, ParticleController.GetInstance().debrisEnemyParticle, 30);
        Destroy(gameObject);
    }
}
