/*
 * Base for time-switch states: each finds a handler in the scene in Awake and tracks its own
 * activation through Activate and Deactivate.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public abstract class TimeSwitchState : MonoBehaviour
    {
        protected TimeSwitchStateHandler _switchStateHandler;
        protected bool _isActivated;

        public abstract void Activate();

        public abstract void Deactivate();

        protected void Awake()
        {
            _switchStateHandler = FindObjectOfType<TimeSwitchStateHandler>();
        }
    }
}
