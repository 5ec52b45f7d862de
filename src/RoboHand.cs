/*
 * Base class for hands an arm switches on and off; RotateHand spins about its local up axis at
 * RotateSpeed degrees per second while active.
 */
using UnityEngine;

public abstract class RoboHand : MonoBehaviour
{
    public abstract void SetAnimationActive(bool active);
}

public class RotateHand : RoboHand
{
    public float RotateSpeed = 15f;
    
    private bool toggle;

    public override void SetAnimationActive(bool active)
    {
        toggle = active;
    }

    private void Update()
    {
        if(toggle)
        {
            transform.Rotate(Vector3.up, Time.deltaTime * RotateSpeed, Space.Self);
        }
    }
}
