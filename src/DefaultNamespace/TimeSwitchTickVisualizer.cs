/*
 * Rotates a transform to show the current tick as one slice of a full circle, easing from the
 * present rotation to the target over a set time.
 */
using System.Collections;

using UnityEngine;

namespace DefaultNamespace
{
    public class TimeSwitchTickVisualizer : MonoBehaviour
    {
        [SerializeField]
        private TimeSwitchIntervalSelection _intervalSelection;

        [SerializeField]
        private Transform _rotatingPoints;

        [SerializeField]
        private float _lerpTime;

        private float _degree;

        private Coroutine _routine;

        private void Awake()
        {
            // Negative step per interval: 24 intervals give -15 degrees.
            _degree = -360f / _intervalSelection._intervals.Length;
        }

        public void SetTick(int tick)
        {
            var rotY = _degree * tick;

            // Stops any running ease, so the new one starts from the current rotation, even
            // mid-turn.
            if (_routine != null)
                StopCoroutine(_routine);

            // Adds half a step to aim at the slice's centre: tick 3 of 24 gives -52.5 degrees
            // about Z.
            _routine = StartCoroutine(LerpRotation(_rotatingPoints.localRotation, Quaternion.Euler(-180f, 0f, rotY + _degree / 2)));
        }

        private IEnumerator LerpRotation(Quaternion startRot, Quaternion endRot)
        {
            var time = 0f;

            while (time < _lerpTime)
            {
                yield return null;

                time += Time.deltaTime;

                _rotatingPoints.localRotation = Quaternion.Lerp(startRot, endRot, time / _lerpTime);
            }
        }
    }
}
