/*
 * Pairs a dance move with a float timestamp; DanceInput lists the seven moves a map step can
 * execute.
 */
using UnityEngine;

public struct ControllerInput
{
    public DanceInput danceInput;
    public float timestamp;
}

public enum DanceInput
{
    up,
    down,
    left,
    right,
    attack,
    defend,
    wait
}
