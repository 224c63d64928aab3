/*
 * Drives the zoom and fade tweens that move between the dance screen and the map. Each tween
 * replays from its start value whenever it is enabled. The hive position sets the zoom-in end and
 * the zoom-out start to the same point, four times the hive position negated. This is set only
 * once until ResetHivePosition is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneTransition : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one returned.
    /// </summary>
    public static SceneTransition instance;

    //tween position / scale
    //fade in / out colour
    public TweenPosition zoomInPositionTween;
    public TweenScale zoomInScaleTween;
    public TweenColor fadeInMapTween;

    public TweenColor fadeOutDanceTween;
    public TweenColor fadeInDanceTween;

    public TweenPosition zoomOutPositionTween;
    public TweenScale zoomOutScaleTween;
    public TweenColor fadeOutMapTween;

    private bool _positionsSet;

    private void Awake()
    {
        instance = this;
    }

    public void ResetHivePosition()
    {
        _positionsSet = false;
    }

    public void StartZoomIn(Vector3 p_hivePosition)
    {
        if (!_positionsSet)
        {
            // For example, a hive at (1,2,0) gives (−4,−8,0). Zooming out then starts exactly
            // where zooming in ended.
            zoomInPositionTween.endPosition = p_hivePosition * -4f;
            zoomOutPositionTween.startPosition = zoomInPositionTween.endPosition;
            _positionsSet = true;
        }
        // The zoom and the map fade start at once; the dance tween follows three seconds later.
        StartCoroutine(ZoomToHive());
    }

    public void FadeOutDanceScreen()
    {
        fadeInDanceTween.enabled = true;
    }

    public void StartZoomOut(Vector3 p_hivePosition)
    {
        if (!_positionsSet)
        {
            zoomOutPositionTween.startPosition = p_hivePosition * -4f;
            zoomInPositionTween.endPosition = zoomOutPositionTween.startPosition;
            _positionsSet = true;
        }
        fadeOutMapTween.enabled = true;
        zoomOutPositionTween.enabled = true;
        zoomOutScaleTween.enabled = true;
    }

    private IEnumerator ZoomToHive()
    {
        zoomInPositionTween.enabled = true;
        zoomInScaleTween.enabled = true;
        fadeInMapTween.enabled = true;
        yield return new WaitForSeconds(3f);

        fadeOutDanceTween.enabled = true;
    }

}
