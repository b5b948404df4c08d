using UnityEngine;

/// <summary>
/// Shakes the camera it sits on briefly, dying down. The offset is taken back every frame, so other
/// scripts may move the camera meanwhile.
/// </summary>
public class CameraShake2 : MonoBehaviour
{
    public static CameraShake2 instance;

    const float duration = 0.3f;
    const float amount = 0.2f;

    private float timer;
    private Vector3 offset;

    void Awake()
    {
        instance = this;
    }

    public void shake()
    {
        timer = duration;
    }

    public void stop()
    {
        timer = 0;
        transform.localPosition -= offset;
        offset = Vector3.zero;
    }

    void LateUpdate()
    {
        transform.localPosition -= offset;
        offset = Vector3.zero;
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            float strength = amount * Mathf.Clamp01(timer / duration);
            offset = new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0);
            transform.localPosition += offset;
        }
    }
}
