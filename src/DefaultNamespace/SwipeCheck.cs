/*
 * Switches the camera between robot and system views, either on S or Space or on a quick
 * one-finger horizontal swipe, and tracks which view is current. A switch is refused while any
 * TimeSwitchInspectingState animator has "Inspecting" set. Each switch re-enables the camera
 * animator before invoking the view event.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DefaultNamespace
{
    public class SwipeCheck : MonoBehaviour {
        [SerializeField] private float _minXDistanceMovedInOneSwipe;

        [SerializeField] private float _maxTimeForSwipe;

        [SerializeField] private UnityEvent _gotoRobot;
        [SerializeField] private UnityEvent _gotoSystem;

        [SerializeField] private Animator _cameraAnimator;

        private float _distanceMoved;
        private float _time;

        /// <summary>
        /// Starts true, so the first switch goes to the system view.
        /// </summary>
        private bool _currentViewRobot = true;

        /// <summary>
        /// Blocks only swipes; the keyboard check runs before it.
        /// </summary>
        public bool Locked;

        private void Update() {
            if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.Space))
            {
                if (FindObjectsOfType<TimeSwitchInspectingState>().Where(x => x._animator.GetBool("Inspecting"))
                        .ToArray().Length == 0) {
                    if (_currentViewRobot) {
                        _currentViewRobot = false;
                        _cameraAnimator.enabled = true;
                        _gotoSystem?.Invoke();
                    }
                    else {
                        _currentViewRobot = true;
                        _cameraAnimator.enabled = true;
                        _gotoRobot?.Invoke();
                    }
                }
            }
            

            if (Input.touchCount != 1)
                return;

            if (Locked)
                return;

            Touch touch = Input.GetTouch(0);

            // Time grows every frame of a one-finger touch and restarts at 0 on the frame the
            // touch begins.
            _time += Time.deltaTime;

            if (touch.phase == TouchPhase.Began) {
                _distanceMoved = 0.0f;
                _time = 0.0f;
            }

            // A swipe slower than _maxTimeForSwipe is ignored until a new touch begins.
            if (_time > _maxTimeForSwipe)
                return;

            _distanceMoved += touch.deltaPosition.x;

            // From the robot view a leftward swipe is needed: with a 100 threshold, deltas of -40
            // and -70 sum to -110 and switch views. The sum is not reset afterwards, so the same
            // swipe cannot flip back.
            if (_currentViewRobot) {
                if (_distanceMoved < -_minXDistanceMovedInOneSwipe) {
                    if (FindObjectsOfType<TimeSwitchInspectingState>().Where(x => x._animator.GetBool("Inspecting"))
                            .ToArray().Length == 0) {
                        _currentViewRobot = false;
                        _cameraAnimator.enabled = true;
                        _gotoSystem?.Invoke();
                    }
                }
            }
            else {
                if (_distanceMoved > _minXDistanceMovedInOneSwipe) {
                    if (FindObjectsOfType<TimeSwitchInspectingState>().Where(x => x._animator.GetBool("Inspecting"))
                            .ToArray().Length == 0) {
                        _currentViewRobot = true;
                        _cameraAnimator.enabled = true;
                        _gotoRobot?.Invoke();
                    }
                }
            }
        }
    }
}
