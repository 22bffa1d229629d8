/*
 * When enabled, turns the object once so its up axis points at the camera controller; without a
 * camera it does nothing.
 */
using UnityEngine;

public class FaceUpCamera : MonoBehaviour 
{
	private void OnEnable()
    {
        CameraController camera = CavemenSingleton.CameraControllerInstance;
        if (camera == null)
        {
            return;
        }

        Vector3 forward = camera.transform.position - transform.position;
        forward.Normalize();
        transform.up = forward;
	}
}
