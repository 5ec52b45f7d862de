/*
 * Drives the camera animator: triggers move it to the system or robot view, and the animator can
 * be switched off and on again.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class ObservingSwitcher : MonoBehaviour {
        [SerializeField] private Animator _cameraAnimator;

        public void GotoSystem() {
            _cameraAnimator.SetTrigger("ToSystem");
        }

        public void GotoRobot() {
            _cameraAnimator.SetTrigger("ToRobot");
        }

        public void DisableAnimator() {
            _cameraAnimator.enabled = false;
        }
        
        public void EnableAnimator() {
            _cameraAnimator.enabled = true;
        }
    }
}
