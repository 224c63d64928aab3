/*
 * Checks the countdown that opens a dance turn: what it shows on each beat, how its colour and the
 * crowd bee move, and when it lets moves through. Both tests step the scene one frame of 1/60 s at
 * a time through the Game helpers, so every timing check allows one frame of slack.
 * StartFirstDanceTurn stops at the first frame the countdown is visible, and PushBeforeNextBeat
 * lines a push up 0.2 beats ahead of the next beat.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BeatClockTests
{
    static void StartFirstDanceTurn()
    {
        Game.Load();
        Scene.gameController.StartGame();
        Game.RunUntil(() => Scene.ui.countdown.enabled);
    }

    static void PushBeforeNextBeat(string axis, float value)
    {
        // FloorToInt gives the index of the beat under way, and 0.8 beats into it is 0.2 beats
        // before the next one: with a 0.5 s beat at 1.3 s this runs to 1.4 s. Once past that
        // point, RunToBeat returns at once and the push lands late.
        Game.RunToBeat(Mathf.FloorToInt(Time.timeSinceLevelLoad / Game.Beat) + 0.8f);
        Game.Push(axis, value);
    }

    [Fact]
    public void ADanceTurnCountsDownOnTheBeatsWhileTheCrowdBouncesAndTheTextFlashes()
    {
        StartFirstDanceTurn();
        Text countdown = Scene.ui.countdown;
        Transform crowdBee = Scene.audience[0].transform;
        float rest = crowdBee.localPosition.y;
        bool bounced = false;
        List<string> shown = new List<string> { countdown.text };
        List<float> times = new List<float> { Time.time };
        List<Color> colours = new List<Color> { countdown.color };
        // A new entry is recorded only when the shown text changes, with the time and colour of
        // that frame; a disabled countdown counts as "hidden" and also ends the loop, so "hidden"
        // is always the last entry.
        Game.RunUntil(() =>
        {
            bounced |= crowdBee.localPosition.y > rest;
            string text = countdown.enabled ? countdown.text : "hidden";
            if (text != shown[shown.Count - 1])
            {
                shown.Add(text);
                times.Add(Time.time);
                colours.Add(countdown.color);
            }
            return !countdown.enabled;
        });

        Assert.Equal(new[] { "Get Ready...", "3", "2", "1", "GO!", "hidden" }, shown);
        // The gap from "Get Ready..." to "3" is left unchecked; each later change must come one
        // beat apart, give or take a frame.
        for (int i = 2; i < times.Count; i++)
        {
            Assert.InRange(times[i] - times[i - 1], Game.Beat - Game.Frame, Game.Beat + Game.Frame);
        }
        // From "3" onward, every change of text must also change the colour, including the step to
        // "hidden".
        for (int i = 2; i < colours.Count; i++)
        {
            Assert.NotEqual(colours[i - 1], colours[i]);
        }
        Assert.True(Scene.ui.timer.enabled);
        Assert.True(bounced);
        // Four tenths of a beat after the countdown ends, the crowd bee must be back at exactly
        // its rest height.
        Game.Run(Game.Beat * 0.4f);
        Assert.Equal(rest, crowdBee.localPosition.y);
    }

    [Fact]
    public void TheCountdownKeepsInputShutUntilTheBeatAfterThree()
    {
        Game.Load();
        Scene.danceScreen.StartDanceInput(5, true);
        // This right push, made before "3" shows, is expected to be dropped.
        PushBeforeNextBeat("P1Horizontal", 1);
        Game.RunUntil(() => Scene.ui.countdown.text == "3");
        // Vertical -1 is up and +1 is down, as DanceTests also expects; this up, made as "3"
        // appears, is dropped, while the down pushed 0.2 beats before the next beat is kept.
        Game.Push("P1Vertical", -1);
        PushBeforeNextBeat("P1Vertical", 1);
        Game.RunUntil(() => Scene.ui.countdown.text == "GO!");
        Game.Push("P1Horizontal", -1);

        Assert.Equal(new[] { DanceInput.down, DanceInput.left }, Scene.danceScreen.p1Inputs);
    }
}
