/*
 * Hooks UpdateDevices to InControl's device attach and detach events from Start until OnDestroy
 * and calls it once at start; the handler body is empty.
 */
using InControl;
using UnityEngine;

public class InControlWrapper : MonoBehaviour
{
    void Start()
    {
        InputManager.OnDeviceAttached += UpdateDevices;
        InputManager.OnDeviceDetached += UpdateDevices;
        UpdateDevices(null);
    }

    void OnDestroy()
    {
        InputManager.OnDeviceAttached -= UpdateDevices;
        InputManager.OnDeviceDetached -= UpdateDevices;
    }

    void UpdateDevices(InputDevice device)
    {
    }
}
