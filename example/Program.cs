using System;
using DG.Tweening;
using InControl;
using UnityEngine;

/// <summary>
/// The game's own per-frame calls, as its scripts make them; added to the scene first so it runs
/// before the module's behaviours.
/// </summary>
public class GameLoop : MonoBehaviour
{
    void Update()
    {
        InputManager.Update();
        IControl.Update();
        IControl.Actions.Update();
    }
}

/// <summary>A selectable that the game hands in; it prints when it gets or loses focus.</summary>
public class Button : SelectableMonoBehaviour
{
    public string Name;

    public override bool IsSelectable => true;
    public override void OnFocus() => Console.WriteLine("  " + Name + " focused");
    public override void OnBlur() => Console.WriteLine("  " + Name + " blurred");
    public override void OnSelected() { }
}

/// <summary>
/// Starts the input module in a scene of three buttons in a row and plays a fixed script of gamepad
/// input, doing Unity's part: the scene, the frames and DOTween's update.
/// </summary>
public static class Program
{
    public const float FrameLength = 1 / 16f;

    public static void Frame()
    {
        Engine.Frame(FrameLength);
        DOTween.Update();
    }

    static void Main()
    {
        Screen.width = 1920;
        Screen.height = 1080;
        new GameObject().AddComponent<GameLoop>();
        var camera = new GameObject().AddComponent<Camera>();
        camera.orthographic = true;
        camera.transform.position = new Vector3(0, 0, -10);
        new GameObject().AddComponent<InControlWrapper>();
        var selection = new GameObject().AddComponent<InControlSelectionManager>();
        var buttons = new Button[3];
        for (var i = 0; i < buttons.Length; i++)
        {
            buttons[i] = new GameObject().AddComponent<Button>();
            buttons[i].Name = "Button " + (i + 1);
            buttons[i].transform.position = new Vector3(4 * i - 4, 0, 0);
            IControl.Actions.RegisterAttractionPoint(buttons[i].transform);
        }

        var pad = new InputDevice();
        InputManager.AttachDevice(pad);
        IControl.SetMode(IControl.Modes.Joypad);
        IControl.Actions.ResetCursor();
        selection.Init(buttons[0]);

        // Each line: what changes, then for how many frames it stays so. The stick is pushed only
        // half way, below the d-pad threshold, so it moves the cursor but not the focus.
        var script = new (string, int, Action)[]
        {
            ("left stick half right", 12, () => pad.SetValue(InputControlType.LeftStickRight, 0.5f)),
            ("left stick released", 8, () => pad.SetValue(InputControlType.LeftStickRight, 0)),
            ("right bumper pressed", 1, () => pad.SetValue(InputControlType.RightBumper, 1)),
            ("right bumper released", 8, () => pad.SetValue(InputControlType.RightBumper, 0)),
            ("d-pad right held", 8, () => pad.SetValue(InputControlType.DPadRight, 1)),
            ("d-pad right released", 8, () => pad.SetValue(InputControlType.DPadRight, 0)),
            ("Action1 pressed", 1, () => pad.SetValue(InputControlType.Action1, 1)),
            ("Action1 released", 2, () => pad.SetValue(InputControlType.Action1, 0)),
        };
        foreach (var (input, frames, apply) in script)
        {
            Print(selection);
            Console.WriteLine("> " + input);
            apply();
            for (var frame = 0; frame < frames; frame++)
            {
                Frame();
                if (IControl.GetPrimaryButtonDown())
                {
                    Console.WriteLine("  primary button down");
                }
            }
        }

        Print(selection);
    }

    static void Print(InControlSelectionManager selection)
    {
        var cursor = IControl.cursorPosition;
        var focus = selection.Current.Value as Button;
        Console.WriteLine($"cursor ({cursor.x:0}, {cursor.y:0}), focus {focus?.Name ?? "none"}");
    }
}
