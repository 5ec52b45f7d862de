/*
 * Toggles IsPlaying on each press and fires the start event when it turns true or the stop event
 * when it turns false.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DefaultNamespace
{
    public class StartStopButton : MonoBehaviour
    {
        public bool IsPlaying;
         [SerializeField] private UnityEvent _onStartPlay; 
         [SerializeField] private UnityEvent _onStopPlay;

         public void PressButton()
         {
             if (IsPlaying)
             {
                 IsPlaying = false;
                 _onStopPlay?.Invoke();
             }
             else
             {
                 IsPlaying = true;
                 _onStartPlay?.Invoke();
             }
         }
    }
}
