/*
 * Gamepad action set built on InControl's PlayerActionSet. It holds named actions with default
 * controller bindings, axis composites made from the direction actions, and a lookup from
 * GamePlayerActions to actions. There are two direction sets: one for free movement and one with a
 * higher press threshold for stepping through menus. Update feeds the navigation and movement
 * actions into the owned VirtualCursor, and attraction points are registered on that cursor
 * through this class. IControl keeps one shared instance as Actions.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;


/// <summary>
/// Explicit values split the members into groups: -1 for Null, 0 to 4 for buttons, 50 to 53 for
/// directions and 100 to 102 for menu switches.
/// </summary>
public enum GamePlayerActions
{
    Null = -1,

    Submit,
    Cancel,
    Start,

    NextInteractible,
    PreviousInteractible,
    
    Up = 50,
    Down,
    Left,
    Right,
    
    Diary = 100,
    MenuLeft,
    MenuRight,
}

public class InputMenuActions : PlayerActionSet 
{
    /// <summary>
    /// Lookup used by GetAction. It is filled only through CreateAndRegisterPlayerAction, so
    /// CombineItems, made with CreatePlayerAction, has no entry.
    /// </summary>
    private readonly Dictionary<GamePlayerActions, PlayerAction> PlayerActions = new Dictionary<GamePlayerActions, PlayerAction>();

    /// <summary>
    /// Stick deflection the menu direction actions need before they count as pressed; a stick
    /// pushed halfway, 0.5, does not step.
    /// </summary>
    private const float UI_STATE_THRESHOLD = 0.6f;

    public readonly PlayerAction Submit;
    public readonly PlayerAction Cancel;
    public readonly PlayerAction Diary;
    public readonly PlayerAction CombineItems;
    public readonly PlayerAction Start;
    public readonly PlayerAction MenuLeft;
    public readonly PlayerAction MenuRight;
    public readonly PlayerAction NextInteractible;
    public readonly PlayerAction PreviousInteractible;
    public readonly PlayerAction Null;

    public readonly PlayerAction Up;
    public readonly PlayerAction Down;
    public readonly PlayerAction Left;
    public readonly PlayerAction Right;
    public readonly OneAxisInputControl X;
    public readonly OneAxisInputControl Y;
    public readonly TwoAxisInputControl Direction;

    public readonly PlayerAction UpPad;
    public readonly PlayerAction DownPad;
    public readonly PlayerAction LeftPad;
    public readonly PlayerAction RightPad;
    public readonly TwoAxisInputControl DirectionPad;

    /// <summary>
    /// Owned cursor; its position is read through Cursor and advanced by Update.
    /// </summary>
    public readonly VirtualCursor CursorController = new VirtualCursor();

    public Vector2 Cursor => CursorController.Cursor;

    public bool AnyButtonDown
    {
        get
        {
            // Only the button actions count; the direction actions and Null are left out, so
            // moving a stick never reports a button.
            return 
                Submit.WasPressed ||
                Cancel.WasPressed ||
                Diary.WasPressed ||
                CombineItems.WasPressed ||
                MenuLeft.WasPressed ||
                MenuRight.WasPressed ||
                NextInteractible.WasPressed ||
                PreviousInteractible.WasPressed ||
                Start.WasPressed;
        }
    }

    public InputMenuActions()
    {
        Submit = CreateAndRegisterPlayerAction(GamePlayerActions.Submit, "Submit");
        Cancel = CreateAndRegisterPlayerAction(GamePlayerActions.Cancel, "Cancel");
        Diary = CreateAndRegisterPlayerAction(GamePlayerActions.Diary, "Open Diary");
        CombineItems = CreatePlayerAction("Combine Items");
        Start = CreateAndRegisterPlayerAction(GamePlayerActions.Start, "Open Main Menu");
        // Null is registered under key -1, so GetAction returns it for GamePlayerActions.Null
        // without logging.
        Null = CreateAndRegisterPlayerAction(GamePlayerActions.Null, "Null");
        MenuLeft = CreateAndRegisterPlayerAction(GamePlayerActions.MenuLeft, "Switch to left menu");
        MenuRight = CreateAndRegisterPlayerAction(GamePlayerActions.MenuRight, "Switch to right menu");
        NextInteractible = CreateAndRegisterPlayerAction(GamePlayerActions.NextInteractible, "Next interactible");
        PreviousInteractible = CreateAndRegisterPlayerAction(GamePlayerActions.PreviousInteractible, "Previous interactible");

        Up = CreateAndRegisterPlayerAction(GamePlayerActions.Up, "Move Up");
        Down = CreateAndRegisterPlayerAction(GamePlayerActions.Down, "Move Down");
        Left = CreateAndRegisterPlayerAction(GamePlayerActions.Left, "Move Left");
        Right = CreateAndRegisterPlayerAction(GamePlayerActions.Right, "Move Right");
        // Left and Right are the negative and positive sides of X, and Down and Up those of Y;
        // Direction combines all four into one two-axis value.
        X = CreateOneAxisPlayerAction(Left, Right);
        Y = CreateOneAxisPlayerAction(Down, Up);
        Direction = CreateTwoAxisPlayerAction(Left, Right, Down, Up);

        // Registering under Up again replaces Move Up in the lookup, so
        // GetAction(GamePlayerActions.Up) returns Menu Move Up. The same holds for Down, Left and
        // Right.
        UpPad = CreateAndRegisterPlayerAction(GamePlayerActions.Up, "Menu Move Up");
        UpPad.StateThreshold = UI_STATE_THRESHOLD;
        DownPad = CreateAndRegisterPlayerAction(GamePlayerActions.Down, "Menu Move Down");
        DownPad.StateThreshold = UI_STATE_THRESHOLD;
        LeftPad = CreateAndRegisterPlayerAction(GamePlayerActions.Left, "Menu Move Left");
        LeftPad.StateThreshold = UI_STATE_THRESHOLD;
        RightPad = CreateAndRegisterPlayerAction(GamePlayerActions.Right, "Menu Move Right");
        RightPad.StateThreshold = UI_STATE_THRESHOLD;
        // DirectionPad is the control that InControlSelectionManager polls for repeat steps.
        DirectionPad = CreateTwoAxisPlayerAction(LeftPad, RightPad, DownPad, UpPad);
        DirectionPad.StateThreshold = UI_STATE_THRESHOLD;

        // Bindings are added only after every field is assigned, because RegisterDefaultBindings
        // touches all of them.
        RegisterDefaultBindings();
    }

    void RegisterDefaultBindings()
    {
        Submit.AddDefaultBinding(InputControlType.Action1);
        Cancel.AddDefaultBinding(InputControlType.Action2);
        CombineItems.AddDefaultBinding(InputControlType.Action3);
        Diary.AddDefaultBinding(InputControlType.Action4);
        Start.AddDefaultBinding(InputControlType.Command);
        
        PreviousInteractible.AddDefaultBinding(InputControlType.LeftBumper);
        NextInteractible.AddDefaultBinding(InputControlType.RightBumper);
        MenuLeft.AddDefaultBinding(InputControlType.LeftTrigger);
        MenuRight.AddDefaultBinding(InputControlType.RightTrigger);

        // Each direction takes both sticks and the D-pad, so any of the three moves the cursor.
        Up.AddDefaultBinding(InputControlType.LeftStickUp);
        Up.AddDefaultBinding(InputControlType.RightStickUp);
        Up.AddDefaultBinding(InputControlType.DPadUp);
        Down.AddDefaultBinding(InputControlType.LeftStickDown);
        Down.AddDefaultBinding(InputControlType.RightStickDown);
        Down.AddDefaultBinding(InputControlType.DPadDown);
        Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        Left.AddDefaultBinding(InputControlType.RightStickLeft);
        Left.AddDefaultBinding(InputControlType.DPadLeft);
        Right.AddDefaultBinding(InputControlType.LeftStickRight);
        Right.AddDefaultBinding(InputControlType.RightStickRight);
        Right.AddDefaultBinding(InputControlType.DPadRight);

        UpPad.AddDefaultBinding(InputControlType.LeftStickUp);
        UpPad.AddDefaultBinding(InputControlType.RightStickUp);
        UpPad.AddDefaultBinding(InputControlType.DPadUp);
        DownPad.AddDefaultBinding(InputControlType.LeftStickDown);
        DownPad.AddDefaultBinding(InputControlType.RightStickDown);
        DownPad.AddDefaultBinding(InputControlType.DPadDown);
        LeftPad.AddDefaultBinding(InputControlType.LeftStickLeft);
        LeftPad.AddDefaultBinding(InputControlType.RightStickLeft);
        LeftPad.AddDefaultBinding(InputControlType.DPadLeft);
        RightPad.AddDefaultBinding(InputControlType.LeftStickRight);
        RightPad.AddDefaultBinding(InputControlType.RightStickRight);
        RightPad.AddDefaultBinding(InputControlType.DPadRight);
    }

    PlayerAction CreateAndRegisterPlayerAction(GamePlayerActions key, string name)
    {
        // The assignment expression yields the new action, so one call both stores and returns it.
        // A repeated key overwrites the earlier entry.
        return PlayerActions[key] = CreatePlayerAction(name);
    }

    /// <summary>
    /// An unknown key logs an error and returns the Null action instead of null, so callers can
    /// read its state without a null check.
    /// </summary>
    public PlayerAction GetAction(GamePlayerActions name)
    {
        if (PlayerActions.ContainsKey(name))
        {
            return PlayerActions[name];
        }

        Debug.LogErrorFormat("Unregistered such action {0}", name);
        return Null;
    }

    public void Update()
    {
        // Navigation runs before movement. A bumper press starts the selection tween and sets
        // isSelecting, so the movement step in the same call is skipped.
        CursorController.UpdateNavigation(PreviousInteractible.WasPressed, NextInteractible.WasPressed);
        CursorController.UpdateMovement(Direction.Value);
    }

    /// <summary>
    /// Re-registering a transform replaces its entry. Radius 0.15 and Strength 1 are in screen
    /// heights: on a 1080-pixel screen the point captures the cursor within 162 pixels and pulls it
    /// at up to 1080 pixels a second.
    /// </summary>
    public void RegisterAttractionPoint(Transform transform, Vector3 offset = new Vector3())
    {
        CursorController.AttractionPoints[transform] = new AttractionPoint
        {
            Transform = transform,
            Strength = 1f,
            Offset = offset,
            Radius = 0.15f,
        };
    }

    public void UnregisterAttractionPoint(Transform transform)
    {
        CursorController.AttractionPoints.Remove(transform);
    }
    
    public void ResetCursor()
    {
        // Centres the virtual cursor and clears its current selection.
        CursorController.ResetCursor();
    }
}
