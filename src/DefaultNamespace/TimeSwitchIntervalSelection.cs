/*
 * Edits the on-intervals of a time switch through a ring of segment objects. Segment i stands for
 * the interval [i, i+1) in the node's _timeIntervals and is painted active when the list contains
 * an equal interval. Clicks toggle single segments, and the rotate methods shift every interval
 * one step around the ring with wrap-around, then repaint all segments. All edits are ignored
 * unless Active is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace DefaultNamespace
{
    public class TimeSwitchIntervalSelection : MonoBehaviour
    {
        public bool Active;
        [SerializeField] private TimeSwitchNode _timeSwitchNode;
        public GameObject[] _intervals;

        [SerializeField] private Material _inactiveMaterial;
        [SerializeField] private Material _activeMaterial;

        [SerializeField] private bool DragOnlySelection;
        
        [SerializeField] private UnityEvent _onDragOnlyInit;
        [SerializeField] private UnityEngine.Mesh _dragOnlyMesh;
        [SerializeField] private MeshFilter _meshFilter;

        // Start is called before the first frame update
        void Start()
        {
            // Only unit-length intervals match a segment, so longer entries in the list light
            // nothing.
            for (int i = 0; i < _intervals.Length; i++)
            {
                TimeInterval interval = new TimeInterval() { Start = i, End = i + 1 };
                SetActive(_timeSwitchNode._timeIntervals.Contains(interval), i);
            }
            
            // In drag-only mode no click handlers are added; the mesh is swapped and the init
            // event fires instead.
            if (!DragOnlySelection)
            {
                for (int i = 0; i < _intervals.Length; i++)
                {
                    GameObject interval = _intervals[i];

                    EventTrigger.Entry entry = new EventTrigger.Entry()
                        { eventID = EventTriggerType.PointerDown };

                    // A per-iteration copy is needed because the lambda would otherwise capture
                    // the shared loop variable and see its final value.
                    int num = i;

                    entry.callback.AddListener((arg0) =>
                    {
                        ToggleInterval(num);
                    });

                    // Requires an EventTrigger component on each segment object.
                    interval.GetComponent<EventTrigger>().triggers.Add(entry);
                }
            }
            else
            {
                _meshFilter.mesh = _dragOnlyMesh;
                _onDragOnlyInit?.Invoke();
            }
        }

        /// <summary>
        /// Adds the unit interval if it is missing or removes it if present, keeping the segment
        /// colour and the list in step.
        /// </summary>
        public void ToggleInterval(int interval)
        {
            if(!Active)
                return;
            
            TimeInterval timeInterval = new TimeInterval() { Start = interval, End = interval + 1 };
            if (!_timeSwitchNode._timeIntervals.Contains(timeInterval))
            {
                _timeSwitchNode._timeIntervals.Add(timeInterval);
                SetActive(true, interval);
            }
            else
            {
                _timeSwitchNode._timeIntervals.Remove(timeInterval);
                SetActive(false, interval);
            }
        }

        private void SetActive(bool active, int interval)
        {
            MeshRenderer intervalRenderer = _intervals[interval].GetComponent<MeshRenderer>();
            Material[] mats = intervalRenderer.materials;
            // Slot 0 of the segment's materials holds its state colour; the array is a copy and
            // must be assigned back.
            mats[0] = active ? _activeMaterial : _inactiveMaterial;
            intervalRenderer.materials = mats;
        }

        public void MoveClockwise()
        {
            if(!Active)
                return;
            
            // Steps every interval back one segment. With 8 segments, [0,1) gives Start 7 and End
            // 0, and the check below turns that into [7,8).
            for (int i = 0; i < _timeSwitchNode._timeIntervals.Count; i++)
            {
                TimeInterval t = _timeSwitchNode._timeIntervals[i];
                t.Start = (t.Start - 1 + _intervals.Length) % _intervals.Length;
                t.End = (t.End - 1 + _intervals.Length) % _intervals.Length;
                // After wrapping, End can fall below Start; End is then set one past Start.
                if (t.Start > t.End)
                    t.End = t.Start + 1;
                _timeSwitchNode._timeIntervals[i] = t;
            }

            for (int i = 0; i < _intervals.Length; i++)
            {
                TimeInterval interval = new TimeInterval() { Start = i, End = i + 1 };
                SetActive(_timeSwitchNode._timeIntervals.Contains(interval), i);
            }
        }
        
        public void MoveCounterClockwise()
        {
            if(!Active)
                return;
            
            for (int i = 0; i < _timeSwitchNode._timeIntervals.Count; i++)
            {
                TimeInterval t = _timeSwitchNode._timeIntervals[i];
                // The forward shift wraps the same way; with 8 segments, [6,7) gives Start 7, End
                // 0, which the check turns into [7,8).
                t.Start = (t.Start + 1) % _intervals.Length;
                t.End = (t.End + 1) % _intervals.Length;
                if (t.Start > t.End)
                    t.End = t.Start + 1;
                _timeSwitchNode._timeIntervals[i] = t;
            }
            
            for (int i = 0; i < _intervals.Length; i++)
            {
                TimeInterval interval = new TimeInterval() { Start = i, End = i + 1 };
                SetActive(_timeSwitchNode._timeIntervals.Contains(interval), i);
            }
        }
    }
}
