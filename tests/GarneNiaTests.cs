/*
 * Checks four GarneNia helpers in one test: adding colours, random ranges, quitting, and waiting
 * on a coroutine with a timeout. Forever never ends, so only the timeout can finish the wait.
 * WaitThen reports through a one-element array because an iterator cannot take ref parameters.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class GarneNiaTests
{
    static IEnumerator Forever()
    {
        while (true)
        {
            yield return null;
        }
    }

    static IEnumerator WaitThen(CustomYieldInstruction wait, bool[] done)
    {
        yield return wait;
        done[0] = true;
    }

    [Fact]
    public void TheHelpersClampColoursKeepToTheirEndsQuitOnceAndWaitUntilTheTimeout()
    {
        Color sum = GarneNia.CombineColor(new Color(0.5f, 1, 0, 0.25f), new Color(0.75f, 0.5f, -0.5f, 0.25f));
        // Each channel is summed and clamped to [0, 1]: 0.5+0.75 gives 1, 1+0.5 gives 1, 0-0.5
        // gives 0, and the alphas give 0.5.
        Assert.Equal(new Color(1, 1, 0, 0.5f), sum);

        for (int i = 0; i < 100; i++)
        {
            // A hundred draws must stay in [2, 3] with the flags false, true and in [1, 2] with
            // true, false.
            Assert.InRange(GarneNia.RandomRange(1, 3, false, true), 2, 3);
            Assert.InRange(GarneNia.RandomRange(1, 3, true, false), 1, 2);
        }

        int quits = EngineHost.quitCount;
        GarneNia.Quit();
        GarneNia.Quit();
        // Two calls must raise EngineHost.quitCount by only one.
        Assert.Equal(quits + 1, EngineHost.quitCount);

        Game.Load();
        MonoBehaviour host = Scene.gameController;
        bool[] done = { false };
        host.StartCoroutine(WaitThen(new GarneNia.WaitForCoroutineOrTimeout(host.StartCoroutine(Forever()), 1), done));
        // The one-second timeout must not have fired by 0.9 s and must have fired by 1.1 s.
        Game.Run(0.9f);
        Assert.False(done[0]);
        Game.Run(0.2f);
        Assert.True(done[0]);
    }
}
