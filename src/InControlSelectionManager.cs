/*
 * Moves focus between selectable objects with the menu directions. Init sets the starting item and
 * gathers the scene's objects of type T. Then, on each repeat step of DirectionPad, Update picks
 * the nearest selectable lying roughly in the pushed direction. Current is a reactive property, so
 * other code can follow focus changes.
 */
using System.Linq;
using UniRx;
using UnityEngine;

public class InControlSelectionManager : MonoBehaviour
{

    private InControlSelectable[] selectables;
    public ReactiveProperty<InControlSelectable> Current { get; } = new ReactiveProperty<InControlSelectable>();

    public void Init<T>(T current)
        where T : InControlSelectable
    {
        Current.Value = current;
        selectables = GameObject.FindObjectsOfType(typeof(T)) as InControlSelectable[];
    }

    public void Clear()
    {
        Current.Value = null;
    }

    void Update()
    {
        if (Current.Value == null || selectables == null)
            return;

        var direction = IControl.Actions.Direction.Value;
            
        // The pad set's repeat timing decides when to step, while the direction itself is read
        // from Direction.
        if (IControl.Actions.DirectionPad.IsRepeat() == false)
            return;

        var previous = Current.Value;

        // Tries a narrow cone first (dot product above 0.8, about 37 degrees) and widens to about
        // 71 degrees only when nothing is found.
        var next = FindCandidate(previous, direction, 0.8f);
        next = next ?? FindCandidate(previous, direction, 0.33f);

        if (next == null)
            return;

        // Blur fires before Current changes and focus after, so subscribers see the new value
        // between the two callbacks.
        previous.OnBlur();
        Current.Value = next;
        Current.Value.OnFocus();
    }

    InControlSelectable FindCandidate(InControlSelectable previous, Vector2 direction, float tolerance)
    {
        return selectables
            .Where(candidate => 
                candidate != previous && 
                candidate.IsSelectable && 
                IsDirectionMatching(candidate, previous, direction, tolerance))
            .OrderBy(e => GetDistance(e, previous))
            .FirstOrDefault();
    }

    float GetDistance(InControlSelectable first, InControlSelectable second)
    {
        return (first.transform.position - second.transform.position).sqrMagnitude;
    }

    bool IsDirectionMatching(InControlSelectable to, InControlSelectable from, Vector3 direction, float tolerance)
    {
        var directionTo = (to.transform.position - from.transform.position).normalized;
        // The direction is not normalized, so a half-pushed stick (0.5, 0) aimed straight at a
        // target gives 0.5, which fails 0.8 but passes 0.33.
        return Vector3.Dot(directionTo, direction) > tolerance;
    }
}
