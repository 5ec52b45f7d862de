/*
 * Idle time-switch state: a press on its collider, while the state is active and the shared
 * handler isn't blocked, deactivates it and asks the handler to switch to the inspecting state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace DefaultNamespace
{
    public class TimeSwitchNothingState : TimeSwitchState, IPointerDownHandler
    {
        [SerializeField]
        private TimeSwitchInspectingState _inspectingState;
        [SerializeField]
        private Collider _interactionCollider;

        private void Awake()
        {
            base.Awake();

            // Starts active, so the collider accepts presses as soon as the scene loads.
            Activate();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!_isActivated || _switchStateHandler.IsBlocked)
                return;

            Deactivate();

            _switchStateHandler.SwitchState(_inspectingState);
        }

        public override void Activate()
        {
            _isActivated = true;
            _interactionCollider.enabled = true;
        }

        public override void Deactivate()
        {
            _isActivated = false;
            _interactionCollider.enabled = false;
        }
    }
}
