/*
 * Resolves the player ship's collisions with obstacles. While the ship moves back, only bullets
 * hurt, and other obstacles are just deactivated. Otherwise the obstacle type decides between
 * damage or healing, disabling ammo, or disabling engines, and the obstacle is then destroyed at
 * the contact point.
 */
using UnityEngine;

public class CollisionDetector : MonoBehaviour {

    public MoveShip moveController;
    public GameController gameController;
    ContactPoint[] _contacts;

    void OnCollisionEnter(Collision other) 
    {
        ObstacleObject obstObj = other.collider.GetComponent<ObstacleObject>();
        if (obstObj != null && gameController != null)
        {
            if (MoveShip.moveBack)
            {
                if (obstObj.obstacleType == ObstacleType.Bullet)
                {
                    Vector3 pos = other.contacts[0].point;
                    if (obstObj.damage > 0)
                        gameController.GetDamage(obstObj.damage, pos, other.contacts[0].normal);
                }
                else if (other.gameObject.layer != LayerMask.NameToLayer("Privyazka"))
                {
                    // Obstacles on the Privyazka layer stay active while the ship moves back.
                    obstObj.MySetActive(false);
                }
            }
            else
            {
                switch (obstObj.obstacleType)
                {
                    case ObstacleType.Default:
                        Vector3 pos = other.contacts[0].point;
                        // Non-positive damage heals by its negation, so −5 heals 5 and 0 heals 0.
                        if (obstObj.damage > 0)
                            gameController.GetDamage(obstObj.damage, pos, other.contacts[0].normal);
                        else
                            gameController.Heal(-obstObj.damage);
                        break;

                    case ObstacleType.AmmoMine:
                        gameController.OffAmmo(obstObj.damage);
                        break;
                    case ObstacleType.EnginesMine:
                        gameController.OffEngines(obstObj.damage);
                        break;

                }
                // Every obstacle type is destroyed here, including mines.
                obstObj.MyDestroy(other.contacts[0].point);
            }
        }
    }
}
