using System;
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the gamepad action set by setting values on Pad, stepping frames of a sixteenth of a
/// second and reading action states and the cursor. It covers which actions each pad control
/// presses and whether it counts as a button, how stick values become axes and directions, and how
/// GetAction maps keys. It also covers the virtual cursor's speed, its clamping to the screen and
/// its pull toward registered attraction points, bumper jumps between those points, and IsRepeat's
/// timing. Screen positions are taken at 108 pixels per world unit around the centre (960, 540).
/// </summary>
public class ActionsTests : Scene
{
    /// <summary>
    /// The actions sit in a fixed list and are filtered to those pressed, so each assertion checks
    /// both which actions are pressed and their order. Null is in the list so that a binding which
    /// wrongly presses it would show up.
    /// </summary>
    PlayerAction[] Pressed() => new[]
    {
        Actions.Submit, Actions.Cancel, Actions.CombineItems, Actions.Diary, Actions.Start,
        Actions.PreviousInteractible, Actions.NextInteractible, Actions.MenuLeft, Actions.MenuRight,
        Actions.Up, Actions.Down, Actions.Left, Actions.Right,
        Actions.UpPad, Actions.DownPad, Actions.LeftPad, Actions.RightPad, Actions.Null,
    }.Where(action => action.IsPressed).ToArray();

    [Fact]
    public void DefaultBindingsAxesAndAnyButton()
    {
        // Each face button, bumper, trigger and Command is expected to press exactly one action.
        var bindings = new Dictionary<InputControlType, PlayerAction[]>
        {
            [InputControlType.Action1] = new[] { Actions.Submit },
            [InputControlType.Action2] = new[] { Actions.Cancel },
            [InputControlType.Action3] = new[] { Actions.CombineItems },
            [InputControlType.Action4] = new[] { Actions.Diary },
            [InputControlType.Command] = new[] { Actions.Start },
            [InputControlType.LeftBumper] = new[] { Actions.PreviousInteractible },
            [InputControlType.RightBumper] = new[] { Actions.NextInteractible },
            [InputControlType.LeftTrigger] = new[] { Actions.MenuLeft },
            [InputControlType.RightTrigger] = new[] { Actions.MenuRight },
        };
        // Enum.Parse builds names such as RightStickUp, so all three sources map to the same pair
        // of actions; for example, DPadLeft must press both Left and LeftPad.
        foreach (var stick in new[] { "LeftStick", "RightStick", "DPad" })
        {
            bindings[Enum.Parse<InputControlType>(stick + "Up")] = new[] { Actions.Up, Actions.UpPad };
            bindings[Enum.Parse<InputControlType>(stick + "Down")] = new[] { Actions.Down, Actions.DownPad };
            bindings[Enum.Parse<InputControlType>(stick + "Left")] = new[] { Actions.Left, Actions.LeftPad };
            bindings[Enum.Parse<InputControlType>(stick + "Right")] = new[] { Actions.Right, Actions.RightPad };
        }

        foreach (var binding in bindings)
        {
            Press(binding.Key);
            Assert.Equal(binding.Value, Pressed());
            // AnyButtonDown is expected only for the entries with one action, so no direction
            // counts as a button, d-pad directions included.
            Assert.Equal(binding.Value.Length == 1, Actions.AnyButtonDown);
        }

        // Below 0.6 the Pad directions stay released.
        Pad.SetValue(InputControlType.LeftStickRight, 0.5f);
        // The stick's magnitude is sqrt(0.5² + 0.25²) ≈ 0.56, under the 0.6 that DirectionPad
        // needs, while 0.25 is already enough to press Up.
        Pad.SetValue(InputControlType.LeftStickUp, 0.25f);
        Frames(1);
        // Up comes before Right only because Pressed() lists it first.
        Assert.Equal(new[] { Actions.Up, Actions.Right }, Pressed());
        Assert.Equal(0.5f, Actions.X.Value);
        Assert.Equal(0.25f, Actions.Y.Value);
        AssertAt(0.5f, 0.25f, Actions.Direction.Value);
        AssertAt(0.5f, 0.25f, Actions.DirectionPad.Value);
        Assert.True(Actions.Direction.IsPressed);
        Assert.False(Actions.DirectionPad.IsPressed);
    }

    [Fact]
    public void GetActionGivesThePadDirectionsAndNullForUnregisteredKeys()
    {
        Assert.Same(Actions.Submit, Actions.GetAction(GamePlayerActions.Submit));
        Assert.Same(Actions.UpPad, Actions.GetAction(GamePlayerActions.Up));
        Assert.Same(Actions.DownPad, Actions.GetAction(GamePlayerActions.Down));
        Assert.Same(Actions.LeftPad, Actions.GetAction(GamePlayerActions.Left));
        Assert.Same(Actions.RightPad, Actions.GetAction(GamePlayerActions.Right));
        // A key value with no registered action gives the Null action rather than null.
        Assert.Same(Actions.Null, Actions.GetAction((GamePlayerActions)7));
    }

    [Fact]
    public void StickMovesTheCursorOnScreenAndPointsWithinTheirRadiusPullIt()
    {
        IControl.SetMode(IControl.Modes.Joypad);
        // 1.2 screen heights a second, for a sixteenth of a second.
        Pad.SetValue(InputControlType.LeftStickRight, 1);
        // 1.2 × 1080 = 1296 pixels a second, times 1/16, gives 81 pixels in one frame.
        Frames(1);
        AssertAt(960 + 81, 540, IControl.cursorPosition);
        // After 21 frames, 960 + 81 × 21 = 2661 would be past the edge, so the cursor is held at x
        // 1920.
        Frames(20);
        AssertAt(1920, 540, IControl.cursorPosition);
        Pad.SetValue(InputControlType.LeftStickRight, 0);

        // 162 pixels is the radius; the pull of an idle stick is a screen height a second.
        Actions.RegisterAttractionPoint(Place(2, 0));
        // The point at x 2 is 216 pixels from the centre, more than the 162-pixel radius, so the
        // cursor does not move.
        Actions.ResetCursor();
        Frames(1);
        AssertAt(960, 540, Actions.Cursor);

        var near = Place(1, 0);
        // This point is 108 pixels away, inside the radius. One frame of pull is 1080 / 16 = 67.5
        // pixels, short of the point, so the cursor stops at 960 + 67.5.
        Actions.RegisterAttractionPoint(near);
        Frames(1);
        AssertAt(960 + 67.5f, 540, Actions.Cursor);

        Actions.UnregisterAttractionPoint(near);
        // Once unregistered, the point no longer pulls the cursor, so it stays at the centre after
        // a reset.
        Actions.ResetCursor();
        Frames(1);
        AssertAt(960, 540, Actions.Cursor);
    }

    [Fact]
    public void NextJumpsLeftToRightAndWraps()
    {
        IControl.SetMode(IControl.Modes.Joypad);
        foreach (var x in new[] { 0f, 10f, 4f, -4f })
        {
            // At 108 pixels per unit these points land at screen x 960, 2040, 1392 and 528, in the
            // order they are registered.
            Actions.RegisterAttractionPoint(Place(x, 0));
        }

        // The point at x 10 is off screen. The stick is held all along; it must not move the cursor
        // during a jump.
        Pad.SetValue(InputControlType.LeftStickUp, 1);
        // The first jump goes to the leftmost point on screen, and each later one to the next
        // point on the right. After 1392 it wraps back to 528, skipping the point at 2040.
        foreach (var x in new[] { 528f, 960f, 1392f, 528f })
        {
            Press(InputControlType.RightBumper);
            // Right after the press, y is still 540 even though the stick is held up.
            Assert.Equal(540, Actions.Cursor.y);
            Frames(3);
            AssertAt(x, 540, Actions.Cursor);
        }
    }

    [Fact]
    public void PreviousJumpsRightToLeftSkippingPointsOffScreen()
    {
        foreach (var x in new[] { -4f, 4f, 10f })
        {
            Actions.RegisterAttractionPoint(Place(x, 0));
        }

        // The points land at 528, 1392 and 2040. The first jump goes to 1392, the rightmost on
        // screen, then to 528, then wraps back to 1392.
        foreach (var x in new[] { 1392f, 528f, 1392f })
        {
            Press(InputControlType.LeftBumper);
            Frames(3);
            AssertAt(x, 540, Actions.Cursor);
        }
    }

    [Fact]
    public void IsRepeatFiresOnPressThenAfterEachDelay()
    {
        Pad.SetValue(InputControlType.Action1, 1);
        var fired = "";
        // With a 0.25 s delay and a 0.125 s rate at 0.0625 s a frame, it fires on the first frame,
        // then four frames later (0.25 s held), then two frames after that (0.375 s), giving
        // 1000101.
        for (var frame = 0; frame < 7; frame++)
        {
            Frames(1);
            fired += Actions.Submit.IsRepeat(0.25f, 0.125f) ? 1 : 0;
        }

        Assert.Equal("1000101", fired);
        // A second call in the same frame gives the same answer, so asking does not use up the
        // repeat.
        Assert.True(Actions.Submit.IsRepeat(0.25f, 0.125f));
        Pad.SetValue(InputControlType.Action1, 0);
        // Three frames after release, IsRepeat stays false.
        Frames(3);
        Assert.False(Actions.Submit.IsRepeat(0.25f, 0.125f));
    }
}
