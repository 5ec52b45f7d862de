/*
 * Counts frames in Update and, once per real-time second, shows the count as the FPS and restarts
 * it.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace DefaultNamespace
{
    public class FPSCounter : MonoBehaviour
    {
        [SerializeField] private TMP_Text _fpsText;
        private int _frames;

        private IEnumerator Start()
        {
            while (true)
            {
                // A real-time wait keeps the window at one second regardless of Time.timeScale.
                yield return new WaitForSecondsRealtime(1f);
                _fpsText.text = "FPS: " + _frames;
                _frames = 0;
            }
        }
        
        public void Update()
        {
            _frames++;
        }
    }
}
