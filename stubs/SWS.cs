// Stand-in for Simple Waypoint System's splineMove: no spline, the object moves forward (+z) at
// its speed unless paused.
using UnityEngine;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
        public float speed = 5;
        bool paused;
        float resumeTime;

        public void ChangeSpeed(float value)
        {
            speed = value;
        }

        /// <summary>
        /// Stops the movement for that many seconds; 0 stops it until it is resumed.
        /// </summary>
        public void Pause(float seconds = 0)
        {
            paused = true;
            resumeTime = seconds > 0 ? Time.time + seconds : float.PositiveInfinity;
        }

        void Update()
        {
            if (paused && Time.time >= resumeTime)
                paused = false;
            if (!paused)
                transform.position += Vector3.forward * speed * Time.deltaTime;
        }
    }
}
