/*
 * Debug controls for reloading the active scene and cycling the simulation speed. Each ToggleSpeed
 * call steps speed through 0 to maxSpeed, shows speed + 1 indicators and sets the tick length to
 * match.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DefaultNamespace
{
    public class DebugUI : MonoBehaviour
    {
        public TickManager tickManager;

        public int speed;
        public int maxSpeed = 2;
        public GameObject[] arSpeedButtonVis = new GameObject[3];

        public void Reset()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        public void ToggleSpeed()
        {
            speed = (speed + 1) % (maxSpeed + 1); // (0-2)

            // arSpeedButtonVis needs at least maxSpeed + 1 entries.
            for (int i = 0; i <= maxSpeed; i++)
            {
                if (i <= speed)
                {
                    arSpeedButtonVis[i].SetActive(true);
                }
                else
                {
                    arSpeedButtonVis[i].SetActive(false);
                }
            }

            // With maxSpeed 2: speed 0 gives 1.5 s per tick, speed 1 gives 1.0 s and speed 2 gives
            // 0.5 s.
            tickManager.SetSecondsPerTick((maxSpeed + 1 - speed) * 0.5f);
        }
    }
}
