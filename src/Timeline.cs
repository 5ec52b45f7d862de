using System.Collections;
using System.Collections.Generic;
using DefaultNamespace;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shows the on/off states as a scrolling row of indicator objects, one per slot, with the middle
/// slot showing entry _onOffIndex. Slot i always shows entry _onOffIndex + (i - offsetToMiddle),
/// and indexes outside the list get a neutral indicator. NextTick and PrevTick shift the row by one
/// slot with eased movement, GoToTick repeats them, and dragging maps horizontal mouse movement to
/// a target tick. ResetTimeline either clears the states and rebuilds the row, or loads the saved
/// solution and steps back to tick -1.
/// </summary>
public class Timeline : MonoBehaviour
{
    [SerializeField] private bool resetAtStart = true;
    /// <summary>
    /// Set in Awake but not read in the shown code.
    /// </summary>
    int maxTick;
    private int offsetToMiddle;
    private List<GameObject> spawnedIndicators = new List<GameObject>();

    [SerializeField] private LevelSolution levelSolution;
    /// <summary>
    /// Current tick; -1 means before the first entry.
    /// </summary>
    public int _onOffIndex = -1;
    [SerializeField] private float _lerpTime;
    [SerializeField] private float _lerpTimeFast;
    [SerializeField] private int debugTick;

    [SerializeField] public List<bool> onOffStates;
    [SerializeField] private GameObject onIndicatorPrefab;
    [SerializeField] private GameObject offIndicatorPrefab;
    [SerializeField] private GameObject neutralIndicatorPrefab;

    [SerializeField] private bool safeSolution;

    [Header("uneven please; ends outside view")] [SerializeField]
    private List<Transform> indicatorSlots;

    private TickManager _tickManager;

    public void Awake()
    {
        maxTick = onOffStates.Count;
        // An odd count gives exactly one middle slot; for example, 7 slots give offsetToMiddle 3.
        if (indicatorSlots.Count % 2 != 1)
        {
            Debug.LogError("please change indicator Slots to an uneven number");
        }

        offsetToMiddle = (indicatorSlots.Count / 2);
    }

    public void Start()
    {
        _tickManager = FindObjectOfType<TickManager>();
        ResetTimeline();
        // ResetTimeline already builds the indicators when it clears the states.
        if (!resetAtStart)
            InitTimeLine();
    }

    void InitTimeLine()
    {
        for (int i = 0; i < indicatorSlots.Count; i++)
        {
            // With 7 slots, slot 0 shows entry -4, the middle slot shows -1 and slot 6 shows entry
            // 2, which matches _onOffIndex -1 after a reset.
            InstantiateIndicator(i, i - offsetToMiddle - 1);
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.N))
        {
            NextTick();
        }
        else if (Input.GetKeyDown(KeyCode.B))
        {
            PrevTick();
        }
        else if (Input.GetKeyDown(KeyCode.M))
        {
            GoToTick(debugTick);
        }
        else if (Input.GetKeyDown(KeyCode.R))
        {
            ResetTimeline();
        }

        // Acts as an inspector button: ticking the box saves once and unticks it.
        if (safeSolution)
        {
            safeSolution = !safeSolution;
            SafeSolution();
        }
    }

    public void SafeSolution()
    {
        LevelSolution asset = ScriptableObject.CreateInstance<LevelSolution>();
        // The asset takes a copy, so later resets and states leave the saved solution as it is.
        asset.solutionSequence = new List<bool>(onOffStates);

        // In the editor this writes the asset next to the current project selection; outside the
        // editor CreateAsset does nothing.
        ScriptableObjectUtility.CreateAsset<LevelSolution>(asset);
    }

    private void InstantiateIndicator(int slot, int onOffIndex)
    {
        if (onOffIndex >= onOffStates.Count || onOffIndex < 0)
        {
            // out of solution
            spawnedIndicators.Insert(slot,
                Instantiate(neutralIndicatorPrefab, indicatorSlots[slot].position, Quaternion.identity));
            return;
        }

        if (onOffStates[onOffIndex])
        {
            spawnedIndicators.Insert(slot,
                Instantiate(onIndicatorPrefab, indicatorSlots[slot].position, Quaternion.identity));
        }
        else
        {
            spawnedIndicators.Insert(slot,
                Instantiate(offIndicatorPrefab, indicatorSlots[slot].position, Quaternion.identity));
        }
    }

    private void ReplaceIndicator(int slot, int onOffIndex)
    {
        // Destroying first and then inserting at the same index leaves every other indicator in
        // its slot.
        Destroyindicator(slot);
        InstantiateIndicator(slot, onOffIndex);
    }

    private void Destroyindicator(int slot)
    {
        GameObject tmp = spawnedIndicators[slot];
        spawnedIndicators.RemoveAt(slot);
        Destroy(tmp);
    }

    public void NextTick(bool fast = false)
    {
        // RemoveAt shifts the list down, so afterwards element i is the indicator that was in slot
        // i + 1.
        Destroyindicator(0);

        for (int i = 0; i < indicatorSlots.Count - 1; i++)
        {
            GameObject go = spawnedIndicators[i];
            Transform newPos = indicatorSlots[i + 1];
            Transform oldPos = indicatorSlots[i];
            // Each indicator eases from slot i + 1 to slot i; fast uses _lerpTimeFast.
            StartCoroutine(LerpMovement(newPos.position, oldPos.position, go, fast));
        }

        // The new last slot shows entry _onOffIndex + offsetToMiddle + 1, which is the new tick +
        // offsetToMiddle once _onOffIndex is incremented below.
        InstantiateIndicator(indicatorSlots.Count - 1, _onOffIndex + offsetToMiddle + 1);

        _onOffIndex++;
    }

    IEnumerator LerpMovement(Vector3 startpos, Vector3 endPos, GameObject o, bool fast = false)
    {
        var lerpTimeTmp = fast ? _lerpTimeFast : _lerpTime;
        var time = 0f;
        while (time < lerpTimeTmp)
        {
            yield return null;
            time += Time.deltaTime;
            var lerpPos = Vector3.Lerp(startpos, endPos, time / lerpTimeTmp);

            // test for null cause might been destroyed recently bc changed state
            if (o == null)
            {
                yield break;
            }

            o.transform.position = lerpPos;
        }

        o.transform.position = endPos;
    }

    public void PrevTick(bool fast = false)
    {
        // Mirror of NextTick: the last indicator is dropped and the rest ease one slot to the
        // right.
        Destroyindicator(spawnedIndicators.Count - 1);

        for (int i = indicatorSlots.Count - 2; i >= 0; i--)
        {
            GameObject go = spawnedIndicators[i];
            Transform newPos = indicatorSlots[i];
            Transform oldPos = indicatorSlots[i + 1];
            StartCoroutine(LerpMovement(newPos.position, oldPos.position, go, fast));
        }

        // Inserting at 0 shifts the list back into slot order; the new first slot shows entry
        // _onOffIndex - offsetToMiddle - 1, the new tick - offsetToMiddle after the decrement.
        InstantiateIndicator(0, _onOffIndex - offsetToMiddle - 1);

        _onOffIndex--;
    }

    public void GoToTick(int tick)
    {
        // For example, going from tick -1 to tick 4 gives diff 5 and five fast NextTick calls;
        // equal ticks do nothing.
        var diff = tick - _onOffIndex;

        if (diff > 0)
        {
            for (int i = 0; i < diff; i++)
            {
                NextTick(true);
            }
        }
        else if (diff < 0)
        {
            diff *= -1;
            for (int i = 0; i < diff; i++)
            {
                PrevTick(true);
            }
        }
    }

    public void ResetTimeline()
    {
        if (resetAtStart)
        {
            // Destroyindicator removes from the end first, so indexes of the remaining entries
            // stay valid while looping.
            _onOffIndex = -1;
            for (int i = spawnedIndicators.Count - 1; i >= 0; i--)
            {
                Destroyindicator(i);
            }

            spawnedIndicators.Clear();

            onOffStates.Clear();
            InitTimeLine();
        }
        else
        {
            // onOffStates now refers to the solution asset's own list, not a copy.
            onOffStates = levelSolution.solutionSequence;
            // Stepping back to -1 puts the row in its starting position.
            GoToTick(-1);
        }
    }

    public void AddState(bool b)
    {
        onOffStates.Add(b);
        // The new entry is drawn one slot right of the middle, the slot showing _onOffIndex + 1,
        // so it lines up when states are added one tick ahead; for example, after a reset the
        // first entry (index 0) appears next to tick -1.
        ReplaceIndicator(offsetToMiddle + 1, onOffStates.Count - 1);
    }

    private Vector2 startDragPos;
    private int originalTick;
    [SerializeField] float dragFactor = 0.1f;

    public void BeginDrag(BaseEventData ed)
    {
        startDragPos = ed.currentInputModule.input.mousePosition;
        originalTick = _onOffIndex;
        // Locks swiping while the timeline is dragged; OnEndDrag unlocks it.
        FindObjectOfType<SwipeCheck>().Locked = true;
    }

    public void Dragging(BaseEventData ed)
    {
        var currentPos = ed.currentInputModule.input.mousePosition;
        var diff = currentPos.x - startDragPos.x;
        diff *= dragFactor;

        // The value is the absolute tick to show: for example, with dragFactor 0.1 a drag of 25 px
        // to the right gives 2.5, rounded away from zero to 3, so the target is originalTick - 3.
        var tickDiff = originalTick - (int)System.Math.Round(diff, System.MidpointRounding.AwayFromZero);

        _tickManager.SimulateTick(tickDiff);
    }

    public void OnEndDrag(BaseEventData ed)
    {
        FindObjectOfType<SwipeCheck>().Locked = false;
    }
}
