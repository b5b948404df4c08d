/*
 * Keeps game-wide input settings in static fields and answers input queries for other scripts,
 * MainCharacter among them. Each getter reads a named button from Unity's Input manager when
 * useDefaultInput is set, or the configured KeyCode otherwise; Down variants are true only in the
 * frame a press starts, the others while it is held.
 */
using UnityEngine;

public class MainData : MonoBehaviour
{
    /// <summary>
    /// Starts true, but Awake sets it false, so in a scene with a MainData component MainCharacter
    /// uses the on-screen joystick and buttons.
    /// </summary>
    public static bool isComputer = true;
    public static bool isArcade;
    /// <summary>
    /// When true, queries use Input manager names such as Left and Button1, which must be defined
    /// in the project's input settings or Unity throws.
    /// </summary>
    public static bool useDefaultInput;
    /// <summary>
    /// Default key bindings read by the getters when useDefaultInput is false; being static,
    /// changes apply to every caller.
    /// </summary>
    public static KeyCode keyPause = KeyCode.T;
    public static KeyCode keyCamera = KeyCode.Space;
    public static KeyCode keyButton1 = KeyCode.P;
    public static KeyCode keyButton2 = KeyCode.O;
    public static KeyCode keyButton3 = KeyCode.I;
    public static KeyCode keyUp = KeyCode.UpArrow;
    public static KeyCode keyDown = KeyCode.DownArrow;
    public static KeyCode keyLeft = KeyCode.LeftArrow;
    public static KeyCode keyRight = KeyCode.RightArrow;

    public bool testAsMobile = true;

    public bool setAsArcade = true;

    void Awake()
    {
        isComputer = false;
        isArcade = false;

        if (isArcade)
        {
            Screen.showCursor = false;
        }
    }


    public static bool getLeftDown()
    {
        if (useDefaultInput) return Input.GetButtonDown("Left");
        else
            return Input.GetKeyDown(keyLeft);
    }
    public static bool getLeft()
    {
        if (useDefaultInput) return Input.GetButton("Left");
        else
            return Input.GetKey(keyLeft);
    }
    public static bool getRightDown()
    {
        if (useDefaultInput) return Input.GetButtonDown("Right");
        else
            return Input.GetKeyDown(keyRight);
    }
    public static bool getRight()
    {
        if (useDefaultInput) return Input.GetButton("Right");
        else
            return Input.GetKey(keyRight);
    }
    public static bool getUpDown()
    {
        if (useDefaultInput) return Input.GetButtonDown("Up");
        else
            return Input.GetKeyDown(keyUp);
    }
    public static bool getUp()
    {
        if (useDefaultInput) return Input.GetButton("Up");
        else
            return Input.GetKey(keyUp);
    }
    public static bool getDownDown()
    {
        if (useDefaultInput) return Input.GetButtonDown("Down");
        else
            return Input.GetKeyDown(keyDown);
    }
    public static bool getDown()
    {
        if (useDefaultInput) return Input.GetButton("Down");
        else
            return Input.GetKey(keyDown);
    }

    /// <summary>
    /// MainCharacter reads Button1 as punch and Button2 as kick.
    /// </summary>
    public static bool getButton1Down()
    {
        if (useDefaultInput) return Input.GetButtonDown("Button1");
        else
            return Input.GetKeyDown(keyButton1);
    }
    public static bool getButton1()
    {
        if (useDefaultInput) return Input.GetButton("Button1");
        else
            return Input.GetKey(keyButton1);
    }
    public static bool getButton2Down()
    {
        if (useDefaultInput) return Input.GetButtonDown("Button2");
        else
            return Input.GetKeyDown(keyButton2);
    }
    public static bool getButton2()
    {
        if (useDefaultInput) return Input.GetButton("Button2");
        else
            return Input.GetKey(keyButton2);
    }
    public static bool getButton3Down()
    {
        if (useDefaultInput) return Input.GetButtonDown("Button3");
        else
            return Input.GetKeyDown(keyButton3);
    }
    public static bool getButton3()
    {
        if (useDefaultInput) return Input.GetButton("Button3");
        else
            return Input.GetKey(keyButton3);
    }

    /// <summary>
    /// Confirm accepts Return in addition to the first action button.
    /// </summary>
    public static bool getSelectDown()
    {
        if (Input.GetKeyDown(KeyCode.Return)) return true;
        else if (useDefaultInput) return Input.GetButtonDown("Button1");
        else
            return Input.GetKeyDown(keyButton1);
    }

    public static bool getPauseDown()
    {
        if (useDefaultInput) return Input.GetButtonDown("Pause");
        else
            return Input.GetKeyDown(keyPause);
    }
    public static bool getCameraDown()
    {
        if (useDefaultInput) return Input.GetButtonDown("Camera");
        else
            return Input.GetKeyDown(keyCamera);
    }
    /// <summary>
    /// Escape always counts as pause, on top of the configured pause input.
    /// </summary>
    public static bool getEscapeDown()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) return true;
        else if (useDefaultInput) return Input.GetButtonDown("Pause");
        else
            return Input.GetKeyDown(keyPause);
    }
}
