using UnityEngine;

/// <summary>
/// An on-screen stick. A touch that begins on imageBG drives it: position is the touch's offset from
/// imageBG's centre over its radius, at most 1 long, and imageJoystick follows it. On release position
/// is zero again; lastposition keeps the last direction.
/// </summary>
public class EasyMobileJoystick : MonoBehaviour
{
    public GameObject imageJoystick;
    public GameObject imageBG;
    [System.NonSerialized]
    public Vector2 position;
    [System.NonSerialized]
    public Vector2 lastposition;

    private bool isDisabled;
    private int fingerId = -1;
    private Vector3 joystickOrigin;

    void Start()
    {
        joystickOrigin = imageJoystick.transform.localPosition;
    }

    /// <summary>
    /// Stops reading touches; imageBG stays active.
    /// </summary>
    public void Disable()
    {
        isDisabled = true;
        fingerId = -1;
        position = Vector2.zero;
    }

    void Update()
    {
        if (isDisabled)
        {
            return;
        }

        Rect rect = imageBG.guiTexture.GetScreenRect();
        bool held = false;
        foreach (Touch touch in Input.touches)
        {
            if (fingerId == -1 && touch.phase == TouchPhase.Began && imageBG.guiTexture.HitTest(touch.position))
            {
                fingerId = touch.fingerId;
            }
            if (touch.fingerId != fingerId || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                continue;
            }

            held = true;
            position = (touch.position - rect.center) / (rect.width / 2);
            if (position.magnitude > 1)
            {
                position = position / position.magnitude;
            }
            if (position.magnitude > 0)
            {
                lastposition = position;
            }
        }

        if (!held)
        {
            fingerId = -1;
            position = Vector2.zero;
        }
        imageJoystick.transform.localPosition = joystickOrigin + (Vector3)(position * (rect.width / 2));
    }
}
