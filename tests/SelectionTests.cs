/*
 * Checks how the selection manager moves focus between items on gamepad directions. Each test
 * places items, sets the starting focus with Init, then drives frames through Scene. A held
 * direction moves focus once and later repeats, unselectable items are skipped, and focus stays
 * put when nothing lies that way.
 */
using InControl;
using UnityEngine;
using Xunit;

public class SelectionTests : Scene
{
    class Item : SelectableMonoBehaviour
    {
        public bool Selectable = true;
        /// <summary>
        /// A space-separated log of focus and blur calls in order, which the tests compare as a
        /// string.
        /// </summary>
        public string Events = "";

        public override bool IsSelectable => Selectable;
        public override void OnFocus() => Events += "focus ";
        public override void OnBlur() => Events += "blur ";
        public override void OnSelected() { }
    }

    readonly InControlSelectionManager manager;

    public SelectionTests()
    {
        manager = new GameObject().AddComponent<InControlSelectionManager>();
    }

    Item Add(float x, float y, bool selectable = true)
    {
        var item = new GameObject().AddComponent<Item>();
        item.transform.position = new Vector3(x, y, 0);
        item.Selectable = selectable;
        return item;
    }

    [Fact]
    public void DirectionMovesFocusOnPressAndRepeat()
    {
        var first = Add(-4, 0);
        var second = Add(0, 0);
        var third = Add(4, 0);
        manager.Init(first);

        Pad.SetValue(InputControlType.DPadRight, 1);
        Frames(1);
        Assert.Same(second, manager.Current.Value);
        Assert.Equal("blur ", first.Events);
        Assert.Equal("focus ", second.Events);

        // The first repeat comes after 0.4 s.
        Frames(6);
        Assert.Same(second, manager.Current.Value);
        Frames(1);
        Assert.Same(third, manager.Current.Value);

        manager.Clear();
        Assert.Null(manager.Current.Value);
    }

    [Fact]
    public void NarrowConeWinsThenWideConeAndUnselectablesAreSkipped()
    {
        var origin = Add(0, 0);
        var wide = Add(1, 0.9f);
        // This unselectable item is straight right and nearest, so landing on narrow shows it is
        // passed over.
        Add(1, 0, selectable: false);
        var narrow = Add(3, 0);
        manager.Init(origin);

        Press(InputControlType.DPadRight);
        Assert.Same(narrow, manager.Current.Value);

        // Nothing further right: focus stays and is not blurred.
        Frames(1);
        Press(InputControlType.DPadRight);
        Assert.Same(narrow, manager.Current.Value);
        Assert.Equal("focus ", narrow.Events);

        Frames(1);
        // From (3,0) the only item above is wide at (1,0.9); origin at (0,0) is level with it.
        Press(InputControlType.DPadUp);
        Assert.Same(wide, manager.Current.Value);
    }
}
