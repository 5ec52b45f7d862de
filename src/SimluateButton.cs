/*
 * Pressable 3D button. The first press moves the top to its pressed position and starts the
 * simulation; further presses while it is down stop the simulation without moving the top. Only
 * LerpUp clears the pressed flag and moves the top back.
 */
using System.Collections;
using DefaultNamespace;
using UnityEngine;

public class SimluateButton : MonoBehaviour
{
    [SerializeField] private GameObject ButtonTop;
    [SerializeField] private float lerpTime = 0.1f;

    public Vector3 originalPosition;
    public Vector3 pressedPosition;

    private bool isPressed;

    private TickManager _tickManager;

    public void Start()
    {
        originalPosition = ButtonTop.transform.localPosition;
        // The pressed position is a fixed local point, not an offset from the original position.
        pressedPosition = new Vector3(0, 0, -0.2f);
        _tickManager = FindObjectOfType<TickManager>();
    }

    public void PressButton()
    {
        if (isPressed)
        {
            _tickManager.StopSimulating();
            return;
        }

        LerpDown();
        _tickManager.StartSimulating();
    }

    public void LerpDown()
    {
        StartCoroutine(LerpMovement(ButtonTop.transform.localPosition, pressedPosition, ButtonTop));
        isPressed = true;
    }

    public void LerpUp()
    {
        StartCoroutine(LerpMovement(ButtonTop.transform.localPosition, originalPosition, ButtonTop));
        isPressed = false;
    }
    
    /// <summary>
    /// Moves o from start to end over lerpTime seconds, then snaps it to end so the final position
    /// is exact.
    /// </summary>
    IEnumerator LerpMovement(Vector3 startpos, Vector3 endPos, GameObject o)
    {
        var time = 0f;
        while (time < lerpTime)
        {
            // Yields first, so the first step lands a frame later with that frame's time already
            // added.
            yield return null;
            time += Time.deltaTime;
            var lerpPos = Vector3.Lerp(startpos, endPos, time / lerpTime);
            o.transform.localPosition = lerpPos;
        }

        o.transform.localPosition = endPos;
    }
}
