/*
 * Holds the one current time-switch state, deactivating the old state before activating the new
 * one. Passing null, or switching to a nothing state, leaves no current state, so the next switch
 * deactivates nothing.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class TimeSwitchStateHandler : MonoBehaviour
    {
        public GameObject InteractionBlocker;

        public bool IsBlocked;

        [SerializeField]
        private TimeSwitchState _currentState;

        public void SwitchState(TimeSwitchState timeSwitchState)
        {
            if (timeSwitchState == null)
            {
                _currentState?.Deactivate();

                // For null, falls back to a nothing state found among the current state's children
                // and activates it.
                _currentState = _currentState?.GetComponentInChildren<TimeSwitchNothingState>();

                _currentState?.Activate();

                _currentState = null;

                return;
            }

            if (timeSwitchState != _currentState)
            {
                _currentState?.Deactivate();

                timeSwitchState.Activate();

                _currentState = timeSwitchState;
            }

            if (_currentState.GetType() == typeof(TimeSwitchNothingState))
                _currentState = null;
        }
    }
}
