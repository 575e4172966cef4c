/*
 * Default adapter that passes every query straight to Unity's legacy Input class. All members are
 * virtual, so a subclass can override single queries and leave the rest as they are.
 */
using UnityEngine;

public class BaseIControlAdapter : IControlAdapter
{
    public virtual Vector3 mousePosition
    {
        get { return Input.mousePosition; }
    }

    /// <summary>
    /// Called once a frame through IControl.Update; it is empty because Input is refreshed by the
    /// engine, but an override can advance its own state here.
    /// </summary>
    public virtual void Update()
    {
    }

    public virtual bool GetMouseButton(int button)
    {
        return Input.GetMouseButton(button);
    }

    public virtual bool GetMouseButtonUp(int button)
    {
        return Input.GetMouseButtonUp(button);
    }

    public virtual bool GetMouseButtonDown(int button)
    {
        return Input.GetMouseButtonDown(button);
    }

    public virtual bool GetButton(string button)
    {
        return Input.GetButton(button);
    }

    public virtual bool GetButtonUp(string button)
    {
        return Input.GetButtonUp(button);
    }

    public virtual bool GetButtonDown(string button)
    {
        return Input.GetButtonDown(button);
    }

    /// <summary>
    /// Unity throws for a key name it does not recognise.
    /// </summary>
    public virtual bool GetKey(string button)
    {
        return Input.GetKey(button);
    }

    public virtual bool GetKeyUp(string button)
    {
        return Input.GetKeyUp(button);
    }

    public virtual bool GetKeyDown(string button)
    {
        return Input.GetKeyDown(button);
    }
}
