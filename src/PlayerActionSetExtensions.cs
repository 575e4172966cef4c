/*
 * Adds key-repeat timing to InControl controls, with each control's state kept in static
 * dictionaries keyed by its hash code.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;

public static class PlayerActionSetExtensions
{
    private static readonly Dictionary<int, float> LastClickTimes = new Dictionary<int, float>();
    private static readonly Dictionary<int, bool> Repeating = new Dictionary<int, bool>();
    private static readonly Dictionary<int, int> LastRepeatFrames = new Dictionary<int, int>();

    /// <summary>
    /// True on the press frame, then once the hold reaches firstRepeatTime, and every repeatTime
    /// after that. With the defaults a hold gives true at about 0 s, 0.4 s, 0.5 s and 0.6 s.
    /// </summary>
    public static bool IsRepeat(this IInputControl control, float firstRepeatTime = 0.4f, float repeatTime = 0.1f)
    {
        if (control.WasPressed)
        {
            Repeating[control.GetHashCode()] = false;
            LastClickTimes[control.GetHashCode()] = Time.realtimeSinceStartup;
            return true;
        }

        if (control.IsPressed == false)
            return false;

        float lastClickTime;
        LastClickTimes.TryGetValue(control.GetHashCode(), out lastClickTime);

        int lastRepeatFrame;
        LastRepeatFrames.TryGetValue(control.GetHashCode(), out lastRepeatFrame);

        bool repeating;
        Repeating.TryGetValue(control.GetHashCode(), out repeating);

        // A second call in the same frame as a repeat returns true again, so several readers in
        // that frame agree.
        if (lastRepeatFrame == Time.frameCount)
            return true;


        // Uses real time, so the repeat keeps its pace when Time.timeScale is changed or set to
        // zero.
        var deltaTime = Time.realtimeSinceStartup - lastClickTime;
        var requestedDelay = repeating ? repeatTime : firstRepeatTime;
        if (deltaTime < requestedDelay)
            return false;

        Repeating[control.GetHashCode()] = true;
        LastClickTimes[control.GetHashCode()] = Time.realtimeSinceStartup;
        LastRepeatFrames[control.GetHashCode()] = Time.frameCount;
        return true;
    }

}
