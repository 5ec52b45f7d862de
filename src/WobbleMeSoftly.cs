/*
 * Adds curve-driven offsets to the starting scale each frame: wobbleX drives the Y scale and
 * wobbleY the Z scale, both sampled at Time.time * fWobbleSpeed and multiplied by fWobbleStrength.
 */
using UnityEngine;

public class WobbleMeSoftly : MonoBehaviour
{
    
    public float fWobbleStrength = 1f;
    public float fWobbleSpeed = 1f;
    public AnimationCurve wobbleX;    
    public AnimationCurve wobbleY;    

    private Vector3 v3InitalScale;

    void Start()
    {
        this.v3InitalScale = this.transform.localScale;
    }

    void Update()
    {
        // X keeps its initial scale, since its offset stays zero.
        Vector3 v3NewScale = Vector3.zero;
        v3NewScale.y = this.wobbleX.Evaluate(Time.time * this.fWobbleSpeed) * this.fWobbleStrength;    
        v3NewScale.z = this.wobbleY.Evaluate(Time.time * this.fWobbleSpeed) * this.fWobbleStrength;    
        // Offsets are added to the initial scale, so a curve value of 0 leaves that axis
        // unchanged.
        this.transform.localScale = this.v3InitalScale + v3NewScale;
    }
}
