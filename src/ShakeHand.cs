/*
 * Hand that, while active, swings its local rotation around its starting angles along shakeAxis
 * and turns particle emission on; when inactive it snaps back to the base angles with emission
 * off.
 */
using UnityEngine;

public class ShakeHand : RoboHand
{
    [SerializeField] private Vector3 shakeAxis = Vector3.up;
    [SerializeField] private float shakeSpeed = 10f;
    [SerializeField] private float shakeAmt = 10f;

    private bool toggle;
    private Vector3 baseEulerAngles;

    [SerializeField] private ParticleSystem shakeParticles;
    /// <summary>
    /// EmissionModule is a struct view onto the particle system, so setting enabled on this stored
    /// value changes the system itself.
    /// </summary>
    private ParticleSystem.EmissionModule emission;
    
    public override void SetAnimationActive(bool active)
    {
        toggle = active;
        if(shakeParticles != null)
        {
            emission.enabled = active;
        }
    }

    private void Start()
    {
        // Base angles are taken once; the shake adds up to shakeAmt degrees either way along the
        // axis.
        baseEulerAngles =  transform.localEulerAngles;
        if (shakeParticles)
        {
            emission = shakeParticles.emission;
        }
    }

    private void Update()
    {
        if(toggle)
        {
            transform.localEulerAngles = baseEulerAngles + shakeAxis * shakeAmt * Mathf.Sin(Time.time * shakeSpeed);
        }
        else
        {
            transform.localEulerAngles = baseEulerAngles;
        }
    }
}
