/*
 * Any pointer press on this object asks the time-switch state handler to switch to a null state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace DefaultNamespace
{
    public class InteractionBlocker : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] private TimeSwitchStateHandler _switchState;

        public void OnPointerDown(PointerEventData eventData)
        {
            _switchState.SwitchState(null);
        }
    }
}
