/*
 * Contract for objects that the selection manager moves focus between. SelectableMonoBehaviour
 * maps it onto a component, exposing its transform explicitly and leaving the state and callbacks
 * abstract.
 */
using UnityEngine;

public interface InControlSelectable
{
    Transform transform { get; }
    bool IsSelectable { get; }
    void OnFocus();
    void OnBlur();
    void OnSelected();
}

public abstract class SelectableMonoBehaviour : MonoBehaviour, InControlSelectable
{
    Transform InControlSelectable.transform => transform;
    public abstract bool IsSelectable { get; }
    
    public abstract void OnBlur();
    public abstract void OnFocus();
    public abstract void OnSelected();
}
