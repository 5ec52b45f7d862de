/*
 * Inspecting state of a time switch. Activating clears the recorded run and node states, blocks
 * the switch handler and sets the animator's "Inspecting" flag, which also stops SwipeCheck from
 * changing views. Deactivating undoes the flag and the block.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class TimeSwitchInspectingState : TimeSwitchState
    {
        [SerializeField] public Animator _animator; 
        private Transform _cameraTransform;

        private Vector3 _startPosition;

        public bool IsLerping;
        public bool bWasLerping;

        public float Percentage;

        private void Awake() 
        {
            base.Awake();
            _cameraTransform = FindObjectOfType<Camera>().transform;
        }

        public override void Activate() {
            FindObjectOfType<TickManager>().ResetAllTimelines();
            FindObjectOfType<TickManager>().ResetAllNodes();
            _switchStateHandler.IsBlocked = true;
            _switchStateHandler.InteractionBlocker.SetActive(true);
            // Stored as the lerp origin for LerpPositionToObject.
            _startPosition = _cameraTransform.position;
            _animator.SetBool("Inspecting", true);
        }

        public override void Deactivate() {
            _animator.SetBool("Inspecting", false);
            _switchStateHandler.InteractionBlocker.SetActive(false);
            _switchStateHandler.IsBlocked = false;
        }

        private void Update() 
        {
            if (!IsLerping)
            {
                return;
            }

            LerpPositionToObject(Percentage, false);
            bWasLerping = IsLerping;
        }

        public void LerpPositionToObject(float percentage, bool bInstant = false) 
        {
            // Percentage 0 keeps the camera at the start position and 1 places it 10 units along
            // +z from this object; 0.5 lands halfway.
            _cameraTransform.position = Vector3.Lerp(_startPosition, transform.position + Vector3.forward * 10, percentage);
        }
    }

}
