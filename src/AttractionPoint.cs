/*
 * Describes a world anchor that pulls the virtual cursor; its screen position is recomputed
 * through Camera.main on every read.
 */
using UnityEngine;

public struct AttractionPoint
{
    public Transform Transform { get; set; }

    public Vector3 Offset { get; set; }
    
    public Vector2 ScreenPosition
    {
        get { return Transform != null ? Camera.main.WorldToScreenPoint(Transform.position + Offset) : Vector3.zero; }
    }

    public float Radius { get; set; }
    
    public float Strength { get; set; }
}
