/*
 * Drives the SceneTransition tweens while the map screen is active. Zooming in moves the view to
 * the hive position times -4 at scale 4, fades the map cover to opaque, and enables the dance
 * fade-out a little later. Calling StartZoomIn again replays every tween from its start. Zooming
 * out begins where the last zoom-in ended until ResetHivePosition is called.
 */
using UnityEngine;
using Xunit;

public class TransitionTests
{
    /// <summary>
    /// Loads the game and activates the map screen so the shared SceneTransition instance has its
    /// tweens live.
    /// </summary>
    static SceneTransition ShowMap()
    {
        Game.Load();
        Scene.mapScreen.gameObject.SetActive(true);
        return SceneTransition.instance;
    }

    [Fact]
    public void ZoomingInEndsAtTheHiveTimesMinusFourAndEveryTweenReplaysFromItsStart()
    {
        SceneTransition transition = ShowMap();
        Transform view = transition.zoomInPositionTween.transform;
        SpriteRenderer mapCover = transition.fadeInMapTween.GetComponent<SpriteRenderer>();

        transition.StartZoomIn(new Vector3(1, 2, 0));
        // Hive (1,2,0) times -4 gives the end position (-4,-8,0), while the view itself is still
        // at the origin.
        Assert.Equal(new Vector3(-4, -8, 0), transition.zoomInPositionTween.endPosition);
        Assert.Equal(Vector3.zero, view.localPosition);
        Game.Run(2);
        Assert.Equal(new Vector3(-4, -8, 0), view.localPosition);
        Assert.Equal(Vector3.one * 4, view.localScale);
        Assert.Equal(1, mapCover.color.a);
        Assert.False(transition.fadeOutDanceTween.enabled);
        // The dance fade-out is still off at 2 s and only enabled by about 3.1 s.
        Game.Run(1.1f);
        Assert.True(transition.fadeOutDanceTween.enabled);

        // A second zoom-in resets position, scale and cover alpha to their starting values.
        transition.StartZoomIn(new Vector3(1, 2, 0));
        Assert.Equal(Vector3.zero, view.localPosition);
        Assert.Equal(Vector3.one, view.localScale);
        Assert.Equal(0, mapCover.color.a);
    }

    [Fact]
    public void ZoomingOutStartsWhereZoomingInEndedUntilTheHiveIsReset()
    {
        SceneTransition transition = ShowMap();
        Transform view = transition.zoomOutPositionTween.transform;

        transition.StartZoomIn(new Vector3(1, 2, 0));
        transition.StartZoomOut(new Vector3(3, 3, 0));
        // The zoom-out starts at (-4,-8,0), where the zoom-in ended, and returns to the origin
        // after 2 s.
        Assert.Equal(new Vector3(-4, -8, 0), view.localPosition);
        Game.Run(2);
        Assert.Equal(Vector3.zero, view.localPosition);
        transition.ResetHivePosition();
        transition.StartZoomOut(new Vector3(3, 3, 0));
        // After the reset, the new hive (3,3,0) times -4 gives a starting position of (-12,-12,0).
        Assert.Equal(new Vector3(-12, -12, 0), view.localPosition);
    }
}
