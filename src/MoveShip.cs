/*
 * Moves the ship's container forward, or backward while moveBack is set, at speed units a second
 * until StopAllMovement is set. Winning sets it and opens the score screen as a win.
 */
using UnityEngine;

public class MoveShip : MonoBehaviour
{
    public Transform shipModel;
    public Transform shipMoveContainer;
    public float speed = 20;
    public float maxSpeed = 40;
    // Steering input: x yaw and y pitch, each -1..1.
    public Vector2 project;

    public static bool StopAllMovement;
    public static bool moveBack;

    /// <summary>
    /// The static flags outlive a scene, so each level resets them.
    /// </summary>
    void Awake()
    {
        // A level starts moving forward.
        StopAllMovement = false;
        moveBack = false;
    }

    void Update()
    {
        if (!StopAllMovement)
        {
            shipMoveContainer.position += Vector3.forward * (moveBack ? -speed : speed) * Time.deltaTime;
        }
    }

    public void WinBossFight()
    {
        StopAllMovement = true;
        FindObjectOfType<ScoreResults>().ShowScore(true);
    }
}
