/*
 * Checks that the GameController menu toggles set the round and input options, and that StartGame
 * resets the scores and opens a warm-up dance turn. The dance turn only reports done after the
 * warm-up time plus the dance screen's transition wait.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TheTogglesSetTheOptionsAndStartOpensTheWarmUpDance()
    {
        Game.Load();
        GameController game = Scene.gameController;
        game.ToggleNumRoundsOne(true);
        Assert.Equal(1, game.numRoundWinsNeeded);
        game.ToggleNumRoundsThree(true);
        Assert.Equal(2, game.numRoundWinsNeeded);
        // Turning the one-round toggle off after picking five must leave three wins needed, so
        // switching a toggle off does not undo the current choice.
        game.ToggleNumRoundsFive(true);
        game.ToggleNumRoundsOne(false);
        Assert.Equal(3, game.numRoundWinsNeeded);
        game.ToggleInputsOnlyOnBeats(false);
        game.ToggleAttacksAllowed(false);
        Assert.False(game.inputsOnlyOnBeats || game.attacksAllowed);

        // A non-zero score is planted here so the later "00" check proves that StartGame resets
        // it.
        Scene.ui.playerScores[1].text = "07";
        game.StartGame();

        Assert.Equal("00", Scene.ui.playerScores[1].text);
        Assert.True(Scene.ui.instructions.enabled && Scene.ui.timer.enabled);
        Assert.False(Scene.ui.countdown.enabled);
        // A push of +1 on player one's horizontal axis is recorded as a single right input.
        Game.Push("P1Horizontal", 1);
        Assert.Equal(new[] { DanceInput.right }, Scene.danceScreen.p1Inputs);
        // At 0.1 s short of the warm-up time the dance is still running, and it only finishes once
        // the transition wait has also passed.
        Game.Run(game.warmupTime - 0.1f);
        Assert.False(Scene.danceScreen.IsDone());
        Game.Run(Scene.danceScreen.transitionWaitTime + 0.2f);
        Assert.True(Scene.danceScreen.IsDone());
    }
}
