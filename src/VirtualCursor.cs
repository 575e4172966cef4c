/*
 * Moves a screen-space cursor from stick input and draws it toward registered attraction points.
 * UpdateMovement applies the direction each frame, pulls the cursor toward the nearest point in
 * range and clamps it to the screen. UpdateNavigation steps through the points in sorted order,
 * wrapping around, and tweens the cursor to the chosen one. While that tween runs, isSelecting
 * blocks movement.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class VirtualCursor
{
    /// <summary>
    /// Screen heights per second at full deflection: 1.2 on a 1080-pixel screen is about 1296
    /// pixels a second.
    /// </summary>
    public float CursorSpeed { get; set; } = 1.2f;

    public Vector2 Cursor { get; private set; }

    public Vector2 ScreenSize
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    /// <summary>
    /// Sorted by TransformComparer, so by world x, which fixes the order that next and previous
    /// walk through.
    /// </summary>
    public SortedDictionary<Transform, AttractionPoint> AttractionPoints { get; } =
        new SortedDictionary<Transform, AttractionPoint>(new TransformComparer());

    /// <summary>
    /// Transform of the point last reached by navigation; null means nothing has been chosen.
    /// </summary>
    public Transform current;
    
    bool isSelecting;

    public void UpdateNavigation(bool isPrevious, bool isNext)
    {
        if (AttractionPoints.Count < 1) return;
        if (isPrevious) SelectPrevious();
        else if (isNext) SelectNext();
    }

    void SelectPrevious()
    {
        // Running the same forward search over the reversed order gives the previous point.
        var newCurrent = GetNextCandidate(AttractionPoints.Reverse());
        if (newCurrent != current && newCurrent != null)
        {
            current = newCurrent;
            RunSelectingAnimation(AttractionPoints[current].ScreenPosition);
        }
    }

    void SelectNext()
    {
        var nextCurrent = GetNextCandidate(AttractionPoints);
        if (nextCurrent != current && nextCurrent != null)
        {
            current = nextCurrent;
            RunSelectingAnimation(AttractionPoints[current].ScreenPosition);
        }
    }

    void RunSelectingAnimation(Vector2 destination)
    {
        isSelecting = true;
        // Tweens Cursor to the destination over 0.2 s; OnComplete clears isSelecting.
        DOTween.To(
            () => Cursor,
            v => Cursor = v,
            destination,
            0.2f
        ).OnComplete(() => isSelecting = false);
    }

    Transform GetNextCandidate(IEnumerable<KeyValuePair<Transform, AttractionPoint>> candidates)
    {
        // With nothing chosen, the first visible point in walk order is taken, or null if none is
        // visible.
        if (current == null)
        {
            foreach (var candidate in candidates)
            {
                if (IsVisible(candidate.Value))
                {
                    return candidate.Key;
                }
            }

            return current;
        }
        var counter = 0;
        
        var startIndex = -1;
        // First pass: locate current, then return the first visible point after it. With keys A,
        // B, C and current B, this returns C when C is on screen.
        foreach (var candidate in candidates)
        {
            if ((startIndex == -1 && current == candidate.Key) || current == null)
            {
                startIndex = counter;
            }

            if (startIndex >= 0 && candidate.Key != current && IsVisible(candidate.Value))
            {
                return candidate.Key;
            }

            counter++;
        }

        // current is no longer in the dictionary, so it is kept unchanged.
        if (startIndex == -1)
        {
            return current;
        }

        counter = 0;
        // Second pass wraps to the start and checks only the points before current, so with C off
        // screen the result is A. If nothing qualifies, current comes back and the caller changes
        // nothing.
        foreach (var candidate in candidates)
        {
            if (counter >= startIndex)
            {
                break;
            }

            if (IsVisible(candidate.Value))
            {
                return candidate.Key;
            }


            counter++;
        }

        return current;
    }

    public void UpdateMovement(Vector2 direction)
    {
        if (isSelecting) return;
        // Velocity in pixels per second. With no input the pull toward a point is full strength,
        // while moving cuts it to a fifth so the stick can escape a point.
        var deltaCursor = direction * (Screen.height * CursorSpeed);

        Cursor += deltaCursor * Time.deltaTime;
        CollapseToAttractionPoint(deltaCursor.sqrMagnitude == 0 ? 1 : 0.2f);
        Clamp();
    }

    void CollapseToAttractionPoint(float scale)
    {
        if (AttractionPoints.Count == 0)
        {
            return;
        }

        float closestDistance = -1;
        AttractionPoint closestPoint = new AttractionPoint();

        foreach (var pair in AttractionPoints)
        {
            float distance = (pair.Value.ScreenPosition - Cursor).magnitude;
            // Points farther than Radius screen heights are ignored.
            if (distance > pair.Value.Radius * Screen.height)
            {
                continue;
            }

            if (closestDistance == -1 || closestDistance > distance)
            {
                closestDistance = distance;
                closestPoint = pair.Value;
            }
        }

        if (closestDistance < -1)
        {
            return;
        }

        // When no point is in range, closestPoint keeps its default with Strength 0, so this step
        // is zero and the cursor stays where it is.
        Cursor = Vector3.MoveTowards(
            Cursor,
            closestPoint.ScreenPosition,
            Time.deltaTime * closestPoint.Strength * Screen.height * scale
        );
    }

    public void ResetCursor()
    {
        // For example, (960, 540) on a 1920x1080 screen.
        Cursor = ScreenSize * 0.5f;
        current = null;
    }

    bool IsVisible(AttractionPoint point)
    {
        var rect = new Rect(0, 0, Screen.width, Screen.height);
        // The screen z is dropped, so only x and y are tested.
        return rect.Contains(point.ScreenPosition);
    }

    /// <summary>
    /// Keeps the cursor inside the screen, edges included.
    /// </summary>
    void Clamp()
    {
        var rect = new Rect(0, 0, Screen.width, Screen.height);
        Cursor = new Vector2(
            Mathf.Clamp(Cursor.x, rect.xMin, rect.xMax),
            Mathf.Clamp(Cursor.y, rect.yMin, rect.yMax)
        );
    }
}
