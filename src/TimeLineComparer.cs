/*
 * Checks that each result timeline's on/off list matches its solution, element by element;
 * pressing C logs the outcome. CompareAll stops at the first pair that differs in length or in any
 * value, and returns true for an empty pair list.
 */
using System;
using System.Collections.Generic;
using DefaultNamespace;
using UnityEngine;

public class TimeLineComparer : MonoBehaviour
{
    [Serializable]
    private struct ToCompare
    {
        public Timeline timelineSolution;
        public Timeline timelineResult;
    }

    [SerializeField] private List<ToCompare> _timelinePairs;

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            Debug.Log("Comparison result: " + CompareAll());
        }
    }

    public bool CompareAll()
    {
        foreach (var p in _timelinePairs)
        {
            if (!Compare(p))
            {
                return false;
            }
        }

        return true;
    }

    private bool Compare(ToCompare tc)
    {
        // Lengths are compared first, so the loop below never indexes past the result list.
        if (tc.timelineResult.onOffStates.Count != tc.timelineSolution.onOffStates.Count)
        {
            return false;
        }

        // Values are compared by position, so the same states in a different order count as a
        // mismatch.
        for (int i = 0; i < tc.timelineSolution.onOffStates.Count; i++)
        {
            if (tc.timelineSolution.onOffStates[i] != tc.timelineResult.onOffStates[i])
            {
                return false;
            }
        }
        
        return true;
    }
}
