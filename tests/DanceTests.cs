/*
 * Checks how pushes on the axes become each bee's move list, with and without the beat window and
 * attacks, and how the bee and its sword react on screen. StartWarmUp sets both toggles before
 * StartGame, so they are in force for the whole turn.
 */
using UnityEngine;
using Xunit;

public class DanceTests
{
    static void StartWarmUp(bool inputsOnlyOnBeats, bool attacksAllowed)
    {
        Game.Load();
        Scene.gameController.ToggleInputsOnlyOnBeats(inputsOnlyOnBeats);
        Scene.gameController.ToggleAttacksAllowed(attacksAllowed);
        Scene.gameController.StartGame();
    }

    [Fact]
    public void APushRecordsItsMoveOnceUntilReleasedAndAttacksOnlyWhileAllowed()
    {
        StartWarmUp(false, false);
        // The axis is held for half a second, about 30 frames, and still records a single move.
        EngineHost.SetAxis("P1Vertical", -1);
        Game.Run(0.5f);
        EngineHost.SetAxis("P1Vertical", 0);
        Game.Push("P2Horizontal", -1);
        // With attacks off, neither the attack nor the defend push leaves an entry, going by the
        // expected list.
        Game.Push("P1Attack", 1);
        Game.Push("P1Defend", 1);
        Game.Push("P1Vertical", 1);

        // Vertical -1 is recorded as up and +1 as down, and the second bee's push goes only to
        // p2Inputs.
        Assert.Equal(new[] { DanceInput.up, DanceInput.down }, Scene.danceScreen.p1Inputs);
        Assert.Equal(new[] { DanceInput.left }, Scene.danceScreen.p2Inputs);
    }

    [Fact]
    public void OnlyAPushInsideTheBeatWindowCountsAndOnlyOneABeat()
    {
        StartWarmUp(true, true);
        // Only the pushes at 8.7 and 10 beats are expected to count. The right at 8.5 beats leaves
        // no entry, and neither does the up at 9.2, which comes after the left already taken near
        // beat 9.
        Game.RunToBeat(8.5f);
        Game.Push("P1Horizontal", 1);
        Game.RunToBeat(8.7f);
        Game.Push("P1Horizontal", -1);
        Game.RunToBeat(9.2f);
        Game.Push("P1Vertical", 1);
        Game.RunToBeat(10);
        Game.Push("P1Attack", 1);

        Assert.Equal(new[] { DanceInput.left, DanceInput.attack }, Scene.danceScreen.p1Inputs);
    }

    [Fact]
    public void AMoveShakesTheBeeAndAnAttackShowsItsSwordGrowingThenHidesIt()
    {
        Game.Load();
        Scene.gameController.ToggleInputsOnlyOnBeats(false);
        // debugStart is set in place of calling StartGame, and the bee's rest position is read
        // after one frame.
        Scene.danceScreen.debugStart = true;
        Game.Run(Game.Frame);
        Transform bee = Scene.danceScreen.player1Bee;
        Vector3 rest = bee.position;

        EngineHost.SetAxis("P1Horizontal", 1);
        // While the axis is held the bee is displaced: 0.15 s in, it must be over 0.3 units right
        // of rest, and 0.3 s after release it must be back at exactly its rest position.
        Game.Run(0.15f);
        Assert.True(bee.position.x > rest.x + 0.3f);
        EngineHost.SetAxis("P1Horizontal", 0);
        Game.Run(0.3f);
        Assert.Equal(rest, bee.position);

        GameObject sword = Scene.danceScreen.p1Sword;
        // Push takes two frames, so the sword is checked right after it. It must grow over the
        // next 0.1 s and be hidden 0.4 s later.
        Game.Push("P1Attack", 1);
        Assert.True(sword.activeSelf);
        float scale = sword.transform.localScale.x;
        Game.Run(0.1f);
        Assert.True(sword.transform.localScale.x > scale);
        Game.Run(0.4f);
        Assert.False(sword.activeSelf);
        Assert.Equal(new[] { DanceInput.right, DanceInput.attack }, Scene.danceScreen.p1Inputs);
    }
}
