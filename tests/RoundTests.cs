/*
 * Plays whole rounds by running the game until the countdown shows, giving the chosen map bees
 * nectar, and then running until a result appears. The tests check the result wording, the
 * two-digit scores, the map being cleared after endOfRoundTime, and the scene reloading to the
 * menu when a player reaches the needed wins. The last test drives the UIController's timer,
 * result and countdown directly.
 */
using UnityEngine;
using Xunit;

public class RoundTests
{
    // Plays on to the next dance turn, gives the chosen bees nectar, then plays the map turn that
    // follows; the bees stay on the hive.
    static void PlayARoundWithNectarFor(params int[] players)
    {
        // Nectar is set only once the countdown is showing, so it is in place before the next
        // result is decided.
        Game.RunUntil(() => Scene.ui.countdown.enabled);
        foreach (int player in players)
        {
            Scene.mapPlayers[player].SetNectar(true);
        }
        Game.RunUntil(() => Scene.ui.result.enabled);
    }

    [Fact]
    public void ABeeBackOnTheHiveWithNectarWinsTheRoundAndAFreshMapFollows()
    {
        Game.Load();
        Scene.gameController.StartGame();
        PlayARoundWithNectarFor(0);

        // Player index 0 is named Red and index 1 Yellow in the result text.
        Assert.Equal("Red Wins the Round!", Scene.ui.result.text);
        Assert.Equal("01", Scene.ui.playerScores[0].text);
        Assert.Equal("00", Scene.ui.playerScores[1].text);
        // Once endOfRoundTime has passed, the result is hidden and the map bee is inactive with
        // its nectar cleared, ready for a fresh map.
        Game.Run(Scene.gameController.endOfRoundTime + 0.1f);
        Assert.False(Scene.ui.result.enabled);
        Assert.False(Scene.mapPlayers[0].gameObject.activeSelf);
        Assert.False(Scene.mapPlayers[0].HasNectar());
    }

    [Fact]
    public void BothBeesHomeWithNectarIsADrawThatScoresForBoth()
    {
        Game.Load();
        Scene.gameController.StartGame();
        // With both bees home with nectar the round is a draw, and the scores show that each
        // player still gains a point.
        PlayARoundWithNectarFor(0, 1);

        Assert.Equal("Round Draw!", Scene.ui.result.text);
        Assert.Equal("01", Scene.ui.playerScores[0].text);
        Assert.Equal("01", Scene.ui.playerScores[1].text);
    }

    [Fact]
    public void TheGameEndsAfterTheWinsThatTheRoundsToggleAsksForAndTheMenuComesBack()
    {
        Game.Load();
        GameController game = Scene.gameController;
        // The three-round toggle sets numRoundWinsNeeded to 2, so Yellow's second round win also
        // ends the game.
        game.ToggleNumRoundsThree(true);
        game.StartGame();
        PlayARoundWithNectarFor(1);
        Assert.Equal("Yellow Wins the Round!", Scene.ui.result.text);
        PlayARoundWithNectarFor(1);
        Assert.Equal("Yellow Wins the Game!", Scene.ui.result.text);

        // The load count is recorded to show that the end of the game reloads the scene exactly
        // once.
        int loads = Scene.loads;
        Game.Run(game.endOfRoundTime + 0.1f);
        Assert.Equal(loads + 1, Scene.loads);
        // After the reload the old controller compares equal to null through Unity's overloaded ==
        // for destroyed objects.
        Assert.True(game == null);
        Assert.True(Scene.menu.activeSelf);
        Assert.Equal("00", Scene.ui.playerScores[1].text);
    }

    [Fact]
    public void TheUIShowsTheTimerTheResultsAndTheCountdown()
    {
        Game.Load();
        UIController ui = Scene.ui;
        // Five of ten seconds left reads "05.00" and gives a fill of 825 by 30, while a negative
        // time clamps the text to "00.00".
        ui.SetTimer(5, 10);
        Assert.Equal("05.00", ui.timer.text);
        Assert.Equal(new Vector2(825, 30), ui.timeBarFill.rectTransform.sizeDelta);
        ui.SetTimer(-1, 10);
        Assert.Equal("00.00", ui.timer.text);

        // Passing true picks the game wording ("Wins the Game!", "Game Draw!") instead of the
        // round wording.
        ui.SetResult(GameController.GameStatus.Player1Wins, true);
        Assert.Equal("Red Wins the Game!", ui.result.text);
        ui.SetResult(GameController.GameStatus.Draw, true);
        Assert.Equal("Game Draw!", ui.result.text);

        // A count above zero shows "Get Ready...", zero shows "GO!", and a negative count hides
        // both the text and its screen.
        ui.SetCountdown(4);
        Assert.True(ui.countdown.enabled && ui.countdownScreen.enabled);
        Assert.Equal("Get Ready...", ui.countdown.text);
        ui.SetCountdown(0);
        Assert.Equal("GO!", ui.countdown.text);
        ui.SetCountdown(-1);
        Assert.False(ui.countdown.enabled || ui.countdownScreen.enabled);
    }
}
