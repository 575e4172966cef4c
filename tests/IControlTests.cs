/*
 * Checks the IControl facade by driving the mouse, keys and Pad and stepping frames. It covers
 * switching mode and its event, mouse and key queries that pass through the current adapter, which
 * buttons count in cursor mode and in Joypad mode, and double-click timing. It also covers the
 * cursor's screen and world position for orthographic and perspective cameras, the WaitForInput
 * routine, EnsureMouseDisabled on canvases, and HasJoypad. Tests start in the mode the scene
 * leaves and switch to Joypad where they need it.
 */
using System;
using InControl;
using UnityEngine;
using Xunit;

public class IControlTests : Scene
{
    /// <summary>
    /// Counts its Update calls to show that the adapter handed to SetInputHandler is the one
    /// updated each frame.
    /// </summary>
    class CountingAdapter : BaseIControlAdapter
    {
        public int Updates;
        public override void Update() => Updates++;
    }

    [Fact]
    public void SetModeSetsModeAndRaisesOnInputChanged()
    {
        var raised = 0;
        Action count = () => raised++;
        IControl.OnInputChanged += count;
        IControl.SetMode(IControl.Modes.Joypad);
        // The handler is removed before asserting so it does not stay on the static event.
        IControl.OnInputChanged -= count;

        Assert.Equal(IControl.Modes.Joypad, IControl.Mode);
        Assert.Equal(1, raised);
    }

    [Fact]
    public void MouseAndKeysGoThroughTheAdapter()
    {
        Input.SetMouseButton(1, true);
        Input.SetKey("space", true);
        // The press is seen on the same frame as both down and held.
        Frames(1);
        Assert.True(IControl.GetMouseButtonDown(1) && IControl.GetMouseButton(1));
        Assert.True(IControl.GetKeyDown("space") && IControl.GetKey("space"));

        Input.SetMouseButton(1, false);
        Input.SetKey("space", false);
        Frames(1);
        Assert.True(IControl.GetMouseButtonUp(1) && IControl.GetKeyUp("space"));
        Assert.False(IControl.GetMouseButton(1) || IControl.GetKey("space"));

        var adapter = new CountingAdapter();
        IControl.SetInputHandler(adapter);
        // Two frames give exactly two adapter updates.
        Frames(2);
        Assert.Equal(2, adapter.Updates);
    }

    [Fact]
    public void ButtonsFollowTheMode()
    {
        Input.SetMouseButton(1, true);
        Frames(1);
        // Releasing after the frame does not change what that frame reports, so the asserts below
        // still see the press.
        Input.SetMouseButton(1, false);
        // In cursor mode the right mouse button is cancel, any button and any action, but not
        // primary.
        Assert.True(IControl.GetCancelButtonDown() && IControl.GetAnyButtonDown() && IControl.GetAnyActionDown());
        Assert.False(IControl.GetPrimaryButtonDown() || IControl.GetPrimaryButton());

        IControl.SetMode(IControl.Modes.Joypad);
        Pad.SetValue(InputControlType.Action1, 1);
        Frames(1);
        Assert.True(IControl.GetPrimaryButtonDown() && IControl.GetPrimaryButton());
        Assert.True(IControl.GetAnyButtonDown() && IControl.GetAnyActionDown());
        Assert.False(IControl.GetCancelButtonDown());
        // On the second frame Action1 is still held but no longer down.
        Frames(1);
        Assert.False(IControl.GetPrimaryButtonDown());
        Assert.True(IControl.GetPrimaryButton());

        // Releasing Action1 and pressing the d-pad take effect on the same frame.
        Pad.SetValue(InputControlType.Action1, 0);
        Pad.SetValue(InputControlType.DPadUp, 1);
        Frames(1);
        Assert.False(IControl.GetPrimaryButton());
        // A direction is not an action.
        Assert.False(IControl.GetAnyActionDown());
    }

    [Fact]
    public void SecondQuickClickIsADoubleClick()
    {
        // Nine frames, 0.5625 s, put the first click more than half a second into the run.
        Frames(9);
        Assert.False(Click());
        Assert.True(Click());
    }

    [Fact]
    public void DoubleClickNeedsTwoClicksWithinHalfASecondInCursorMode()
    {
        Frames(9);
        Click();
        // Eight frames, exactly half a second, between clicks is too long for a double click.
        Frames(8);
        Assert.False(Click());
        Assert.True(Click());
        // A third quick click after a double counts as a new first click, not as another double.
        Assert.False(Click());

        // Another caller asking for the button earlier in the same frame does not hide it.
        Frames(8);
        Assert.False(Click(IControl.GetPrimaryButtonDown));
        Assert.True(Click(IControl.GetPrimaryButtonDown));
        Assert.False(Click(IControl.GetPrimaryButtonDown));

        // In Joypad mode the mouse button gives nothing: no double, down or held, and no up on the
        // next frame.
        IControl.SetMode(IControl.Modes.Joypad);
        Input.SetMouseButton(0, true);
        Frames(1);
        Input.SetMouseButton(0, false);
        Assert.False(IControl.GetMouseDoubleButtonDown(0) || IControl.GetMouseButtonDown(0) || IControl.GetMouseButton(0));
        Frames(1);
        Assert.False(IControl.GetMouseButtonUp(0));
    }

    [Fact]
    public void CursorIsTheMouseOrTheVirtualCursor()
    {
        // The mouse is 108 pixels right of and 216 pixels below the centre. At 540 / 5 = 108
        // pixels per unit that is world (1, -2).
        Input.mousePosition = new Vector3(960 + 108, 540 - 216, 0);
        AssertAt(1068, 324, IControl.cursorPosition);
        AssertAt(1, -2, IControl.cursorWorldPoint);

        // In Joypad mode the virtual cursor is at the screen centre, the world origin.
        IControl.SetMode(IControl.Modes.Joypad);
        AssertAt(960, 540, IControl.cursorPosition);
        AssertAt(0, 0, IControl.cursorWorldPoint);
    }

    [Fact]
    public void PerspectiveCameraGivesAPointOnThePlaneZZero()
    {
        // With a 90 degree field of view, ten units away half the screen's height is ten units.
        var camera = new GameObject().AddComponent<Camera>();
        camera.fieldOfView = 90;
        camera.transform.position = new Vector3(0, 0, -10);
        // Ten units from the camera, 540 pixels span 10 units, or 54 per unit, so 54 and 108
        // pixels give (1, 2).
        Input.mousePosition = new Vector3(960 + 54, 540 + 108, 0);

        var point = IControl.GetCursorWorldPoint(camera);
        AssertAt(1, 2, point);
        // z is compared to three decimals, on the plane that lies 10 units in front of the camera.
        Assert.Equal(0, point.z, 3);
    }

    [Fact]
    public void WaitForInputEndsAfterPressAndRelease()
    {
        IControl.SetMode(IControl.Modes.Joypad);
        // The routine keeps waiting while the pad is idle, while Action1 is pressed and while it
        // is held; it ends only on the frame after the release.
        var routine = IControl.WaitForInput();
        Assert.True(Step(routine));
        Frames(1);
        Assert.True(Step(routine));

        Pad.SetValue(InputControlType.Action1, 1);
        Frames(1);
        Assert.True(Step(routine));
        Frames(1);
        Assert.True(Step(routine));

        Pad.SetValue(InputControlType.Action1, 0);
        Frames(1);
        Assert.False(Step(routine));

        Frames(1);
        // With ManualInput set, the routine must end within five steps; the cap stops the loop if
        // it never does.
        IControl.ManualInput = true;
        routine = IControl.WaitForInput();
        var steps = 0;
        while (steps < 5 && Step(routine))
        {
            steps++;
        }

        Assert.True(steps < 5);
    }

    [Fact]
    public void EnsureMouseDisabledStopsCanvasesInJoypadModeOnly()
    {
        var bare = new GameObject().AddComponent<Canvas>();
        // In cursor mode nothing changes, and a canvas without a group gets none.
        IControl.EnsureMouseDisabled();
        Assert.Null(bare.GetComponent<CanvasGroup>());

        var grouped = new GameObject().AddComponent<Canvas>();
        var group = grouped.gameObject.AddComponent<CanvasGroup>();
        IControl.SetMode(IControl.Modes.Joypad);
        // In Joypad mode both canvases stop blocking raycasts, and the bare one gains a
        // CanvasGroup for it.
        IControl.EnsureMouseDisabled();
        Assert.False(group.blocksRaycasts);
        Assert.False(bare.GetComponent<CanvasGroup>().blocksRaycasts);
    }

    [Fact]
    public void HasJoypadWhileADeviceIsAttached()
    {
        Assert.True(IControl.HasJoypad);
        // Once Pad is detached, HasJoypad is false.
        InputManager.DetachDevice(Pad);
        Assert.False(IControl.HasJoypad);
    }
}
