/*
 * While Jump is held, the camera animation crossfades to an inventory pose every frame; otherwise
 * it crossfades back to idle, both over 0.2 seconds.
 */
using UnityEngine;

public class PlayerInventory : MonoBehaviour
{
    public Animation cameraAnimation;

    void Update()
    {
        if (Input.GetButton("Jump"))
        {
            cameraAnimation.Sample();
            cameraAnimation.CrossFade("camera_inventory", 0.2f);

        }
        else
        {
            cameraAnimation.Sample();
            cameraAnimation.CrossFade("camera_idle", 0.2f);

        }


    }
}
