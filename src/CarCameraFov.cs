/*
 * Sets this camera's field of view each frame from the speed of the target's root rigidbody.
 */
using UnityEngine;

public class CarCameraFov : MonoBehaviour {

    public Transform target;

    private void LateUpdate()
    {
        // A speed of 35 gives 0.5 and a view of 95.5 degrees; any speed of 70 or more stays at
        // 115.
        float velocity = Mathf.Clamp01(target.root.rigidbody.velocity.magnitude / 70f);
        camera.fieldOfView = Mathf.Lerp(76f, 115f, velocity);
    }
}
