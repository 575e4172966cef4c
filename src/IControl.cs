/*
 * Static front door for all input queries. In Cursor mode they go through a swappable
 * IControlAdapter, and in Joypad mode through the shared InControl action set, chosen by Mode.
 * SetMode raises OnInputChanged so listeners can refresh. Mouse-button-down queries also record
 * click times in shared static fields, which GetMouseDoubleButtonDown reads to spot a double
 * click. The cursor position is either the adapter's mouse or the virtual cursor driven by
 * Actions.
 */
using System.Collections;
using InControl;
using UnityEngine;

public static class IControl
{
    public const float ACTIVATION_THRESHOLD = 0.5f;
    public const float FIRST_REPEAT_TIME = 0.6f;
    public const float REPEAT_TIME = 0.2f;
    
    public enum Modes
    {
        Cursor,
        Joypad,
    }
    
    private static IControlAdapter InputHandler { get; set; } = new BaseIControlAdapter();

    /// <summary>
    /// Starts as an empty delegate, so invoking it never meets null unless a caller assigns null.
    /// </summary>
    public static System.Action OnInputChanged = () => { };

    public static readonly InputMenuActions Actions = new InputMenuActions();
    public static Modes Mode { get; private set; }
    /// <summary>
    /// When set, WaitForInput treats it as both press and release, so a wait can end without a real
    /// button.
    /// </summary>
    public static bool ManualInput = false;

    public static void SetMode(Modes mode)
    {
        Mode = mode;
        OnInputChanged?.Invoke();
    }

    public static void Update()
    {
        InputHandler.Update();
    }

    public static Vector3 cursorPosition
    {
        // In Joypad mode the virtual cursor's Vector2 becomes a Vector3 with z = 0.
        get { return Mode == Modes.Joypad ? Actions.Cursor : InputHandler.mousePosition; }
    }

    public static Vector3 cursorWorldPoint
    {
        get { return GetCursorWorldPoint(); }
    }

    public static Vector3 GetCursorWorldPoint(Camera camera = null)
    {
        // A null argument falls back to Camera.main.
        camera = camera == null ? Camera.main : camera;
        if (camera.orthographic)
        {
            return camera.ScreenToWorldPoint(cursorPosition);
        }
        
        // For a perspective camera the z passed in is the depth from the camera. With a camera at
        // z = -10 facing +z, the depth is 10, so the point lands on the world plane z = 0.
        return camera.ScreenToWorldPoint(
            new Vector3(cursorPosition.x, cursorPosition.y, -camera.transform.position.z)
        );
    }

    public static void EnsureMouseDisabled()
    {
        if (Mode == Modes.Cursor)
        {
            return;
        }
        
        Debug.LogError("EnsureMouseDisabled");
        // In Joypad mode this turns off raycast blocking on every Canvas, adding a CanvasGroup
        // where one is missing, so pointer events stop reaching the UI.
        var canvases = GameObject.FindObjectsOfType<Canvas>();
        foreach (var canvas in canvases)
        {
            var canvasGroup = canvas.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = canvas.gameObject.AddComponent<CanvasGroup>();
            }

            canvasGroup.blocksRaycasts = false;
        }
    }
    
    /// <summary>
    /// Shared click bookkeeping: the time and frame of the latest recorded click and the time of
    /// the click before it.
    /// </summary>
    static float lastClickTime;
    static int lastClickFrame;
    static float previousClickTime;

    public static IEnumerator WaitForInput()
    {
        // Waits for a press and then a release, so a button already held down does not end the
        // wait. The mouse checks are always false outside Cursor mode.
        yield return new WaitWhile(() => 
            !Actions.Submit.WasPressed && !GetMouseButtonDown(0) && !ManualInput);
        yield return new WaitWhile(() =>
            !Actions.Submit.WasReleased && !GetMouseButtonUp(0) && !ManualInput);
    }

    public static bool GetPrimaryButtonDown()
    {
        return Mode == Modes.Cursor ? GetMouseButtonDown(0) : Actions.Submit.WasPressed;
    }

    public static bool GetAnyButtonDown()
    {
        // Without an active device, the null-conditional yields null and ?? turns it into false.
        return Mode == Modes.Cursor ? Input.anyKeyDown : InputManager.ActiveDevice?.AnyButtonWasPressed ?? false;
    }

    public static bool GetAnyActionDown()
    {
        // Unlike GetAnyButtonDown, this counts only the action set's button actions, not every
        // control on the device.
        return Mode == Modes.Cursor ? Input.anyKeyDown : Actions.AnyButtonDown;
    }

    public static bool GetPrimaryButton()
    {
        return Mode == Modes.Cursor ? GetMouseButton(0) : Actions.Submit.IsPressed;
    }

    public static bool GetCancelButtonDown()
    {
        return Mode == Modes.Cursor ? GetMouseButtonDown(1) : Actions.Cancel.WasPressed;
    }

    public static bool GetMouseButton(int button)
    {
        return Mode == Modes.Cursor && InputHandler.GetMouseButton(button);
    }

    public static bool GetMouseButtonUp(int button)
    {
        return Mode == Modes.Cursor && InputHandler.GetMouseButtonUp(button);
    }

    public static bool GetMouseButtonDown(int button)
    {
        // Records the time and frame of every click, once a frame, keeping the click before it so
        // GetMouseDoubleButtonDown can measure from that one.
        bool result = Mode == Modes.Cursor && InputHandler.GetMouseButtonDown(button);
        if (result == true && lastClickFrame < Time.frameCount)
        {
            previousClickTime = lastClickTime;
            lastClickTime = Time.time;
            lastClickFrame = Time.frameCount;
        }

        return result;
    }

    public static bool GetKey(string button)
    {
        return InputHandler.GetKey(button);
    }

    public static bool GetKeyDown(string button)
    {
        return InputHandler.GetKeyDown(button);
    }

    public static bool GetKeyUp(string button)
    {
        return InputHandler.GetKeyUp(button);
    }
    
    /// <summary>
    /// True only for a second click within 0.5 s of the previous one, made on an earlier frame;
    /// the click is recorded through GetMouseButtonDown, once a frame, whoever asks first.
    /// </summary>
    public static bool GetMouseDoubleButtonDown(int button)
    {
        bool result = Mode == Modes.Cursor && GetMouseButtonDown(button);
        if (result == true)
        {
            const float maxClickInterval = 0.5f;

            float currentClickTime = Time.time;
            // Example: clicks at 10.0 s and 10.3 s give 0.3, which passes; a delta of zero is
            // rejected.
            float clickTimeDelta = currentClickTime - previousClickTime;
            if (clickTimeDelta < maxClickInterval && clickTimeDelta > 0)
            {
                // Zeroing the time means the next click sees a previous time of 0, so a third
                // quick click starts a new pair instead of counting as another double.
                lastClickTime = 0;
                return result;
            }
            else
            {
                // Keeps this click as the first half of a possible pair.
                lastClickFrame = Time.frameCount;
                lastClickTime = Time.time;
            }
        }

        return false;
    }

    public static bool HasJoypad
    {
        // True when InControl lists at least one device.
        get { return InputManager.Devices != null && InputManager.Devices.Count > 0; }
    }

    public static void SetInputHandler(IControlAdapter handler)
    {
        InputHandler = handler;
    }
}
