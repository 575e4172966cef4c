/*
 * Abstraction over Unity's legacy Input queries that IControl calls through; SetInputHandler swaps
 * which adapter answers for mouse, button and key state.
 */
using UnityEngine;

public interface IControlAdapter
{
    Vector3 mousePosition { get; }
    void Update();
    bool GetMouseButton(int button);
    bool GetMouseButtonUp(int button);
    bool GetMouseButtonDown(int button);
    bool GetButton(string button);
    bool GetButtonUp(string button);
    bool GetButtonDown(string button);
    bool GetKey(string button);
    bool GetKeyUp(string button);
    bool GetKeyDown(string button);
}
