/*
 * Moves the dot each frame by its timeline's velocity and destroys it once more than lifeTime
 * seconds have passed.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class DebugTimelineDot : MonoBehaviour
    {
        public float lifeTime = 30f;
        public DebugTimeline timeLine;
        private float deathTimer;

        private void Update()
        {
            // timeLine has to be set before the first Update; SpawnTickDot sets it right after
            // instantiating.
            transform.position += timeLine.velocity * Time.deltaTime;

            deathTimer += Time.deltaTime;
            if (deathTimer > lifeTime)
            {
                Destroy(gameObject);
            }
        }
    }
}
