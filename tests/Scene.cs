using System.Collections;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

// The module and the stand-ins hold static state (IControl, Time, Input, InputManager), so the tests
// run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh scene for each test, joined as the example joins it: the game's loop first, an
/// orthographic camera ten units back, and an attached gamepad; frames run through Program.Frame.
/// </summary>
public abstract class Scene
{
    protected readonly InputDevice Pad = new InputDevice();
    protected readonly InputMenuActions Actions = IControl.Actions;

    protected Scene()
    {
        foreach (var component in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            UnityEngine.Object.Destroy(component);
        }

        foreach (var device in InputManager.Devices.ToList())
        {
            InputManager.DetachDevice(device);
        }

        IControl.SetMode(IControl.Modes.Cursor);
        IControl.SetInputHandler(new BaseIControlAdapter());
        IControl.ManualInput = false;
        Actions.CursorController.AttractionPoints.Clear();
        Actions.ResetCursor();
        new GameObject().AddComponent<GameLoop>();
        var camera = new GameObject().AddComponent<Camera>();
        camera.orthographic = true;
        camera.transform.position = new Vector3(0, 0, -10);
        InputManager.AttachDevice(Pad);
        Frames(1);
    }

    protected static void Frames(int count)
    {
        for (var i = 0; i < count; i++)
        {
            Program.Frame();
        }
    }

    /// <summary>Sets a gamepad control for one frame, then lets it go.</summary>
    protected void Press(InputControlType control)
    {
        Pad.SetValue(control, 1);
        Frames(1);
        Pad.SetValue(control, 0);
    }

    /// <summary>
    /// Clicks the left mouse button: down for one frame, then up for one; an earlier query of the
    /// frame may be passed.
    /// </summary>
    protected static bool Click(System.Func<bool> earlier = null)
    {
        Input.SetMouseButton(0, true);
        Frames(1);
        earlier?.Invoke();
        var doubleClick = IControl.GetMouseDoubleButtonDown(0);
        Input.SetMouseButton(0, false);
        Frames(1);
        return doubleClick;
    }

    /// <summary>Steps a coroutine as Unity does once a frame; false once it has ended.</summary>
    protected static bool Step(IEnumerator routine) =>
        routine.Current is WaitWhile wait && wait.keepWaiting || routine.MoveNext();

    protected static Transform Place(float x, float y)
    {
        var transform = new GameObject().transform;
        transform.position = new Vector3(x, y, 0);
        return transform;
    }

    protected static void AssertAt(float x, float y, Vector3 point)
    {
        Assert.Equal(x, point.x, 3);
        Assert.Equal(y, point.y, 3);
    }
}
