/*
 * Number keys 1 to 4 flip toggle on the arms found at start, addressed by index into the found
 * array. The order is whatever FindObjectsOfType returns, and each key needs at least as many arms
 * as its number.
 */
using UnityEngine;

public class VideoControl : MonoBehaviour
{
    private RoboArm[] roboarms = new RoboArm[4];
    
    private void Start()
    {
        roboarms = FindObjectsOfType<RoboArm>();
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Alpha1)) roboarms[0].SetToggle(!roboarms[0].toggle);
        if(Input.GetKeyDown(KeyCode.Alpha2)) roboarms[1].SetToggle(!roboarms[1].toggle);
        if(Input.GetKeyDown(KeyCode.Alpha3)) roboarms[2].SetToggle(!roboarms[2].toggle);
        if(Input.GetKeyDown(KeyCode.Alpha4)) roboarms[3].SetToggle(!roboarms[3].toggle);
    }
}
