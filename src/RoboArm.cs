/*
 * Moves an arm between its rest pose and its target transforms, easing every frame. Start records
 * the rest position, the mid point's rest position, the rotation and the curve thickness. Update
 * eases the root, mid point, rotation and thickness toward either the targets or the rest values
 * depending on toggle, and pulses the thickness while on. The hand's animation is set to match
 * toggle on every frame.
 */
using UnityEngine;

public class RoboArm : MonoBehaviour
{
    [SerializeField] private CurveMesh curveMesh;
    [SerializeField] private RoboHand hand;

    [SerializeField] private Transform MidPoint;
    [SerializeField] private Transform EndTarget;
    [SerializeField] private Transform MidTarget;

    private Vector3 restPos;
    private Vector3 midRestPos;
    private Quaternion restRot;
    private float baseThickness;
    public float LerpSpeed = 15f;
    public float PulseSpeed = 25f;
    public float PulseIntensity = 0.3f;
    [SerializeField] public bool toggle;
    
    void Start()
    {
        restPos = transform.position;
        midRestPos = MidPoint.position;
        restRot = transform.rotation;
        baseThickness = curveMesh.thickness;
    }

    void Update()
    {
        var targetPos = toggle ? EndTarget.position : restPos;
        var targetMidPos = toggle ? MidTarget.position : midRestPos;
        var targetRot = toggle ? EndTarget.rotation : restRot;
        // While on, thickness swings between base and base + PulseIntensity; for example, base 0.1
        // and intensity 0.3 range from 0.1 to 0.4.
        var w = toggle ? PulseIntensity * 0.5f * (Mathf.Sin(Time.time * PulseSpeed) + 1 ) + baseThickness : baseThickness;

        // LerpSpeed * deltaTime is the fraction of the gap covered per frame; at 15 and 60 fps
        // that is 0.25.
        transform.position = Vector3.Lerp(transform.position, targetPos, LerpSpeed * Time.deltaTime);
        MidPoint.position = Vector3.Lerp(MidPoint.position, targetMidPos, LerpSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, LerpSpeed * Time.deltaTime);
        curveMesh.thickness = Mathf.Lerp(curveMesh.thickness, w , LerpSpeed * Time.deltaTime);
        hand.SetAnimationActive(toggle);
    }

    public void SetToggle(bool bOn)
    {
        toggle = bOn;
    }
}
