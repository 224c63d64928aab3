using System;
using System.Collections.Generic;
using UnityEngine;

// Plays scene 0 as example/Scene.cs builds it, on the engine stand-in.
static class Game
{
    public const float Frame = 1 / 60f;

    public static float Beat
    {
        get { return 60 / Scene.gameController.musicBPM; }
    }

    public static void Load(int seed = 1)
    {
        EngineHost.RegisterScene(0, Scene.Build);
        EngineHost.LoadScene(0);
        UnityEngine.Random.InitState(seed);
    }

    public static void Run(float seconds)
    {
        for (double end = Time.time + seconds - Frame / 2; Time.time < end;)
        {
            EngineHost.Step(Frame);
        }
    }

    public static void RunUntil(Func<bool> done, float maxSeconds = 120)
    {
        for (double end = Time.time + maxSeconds; !done(); EngineHost.Step(Frame))
        {
            if (Time.time > end)
            {
                throw new TimeoutException();
            }
        }
    }

    // Runs until the scene time reaches the given number of beats.
    public static void RunToBeat(float beats)
    {
        RunUntil(() => Time.timeSinceLevelLoad >= beats * Beat);
    }

    // Pushes an axis for one frame, then releases it for one frame.
    public static void Push(string axis, float value)
    {
        EngineHost.SetAxis(axis, value);
        EngineHost.Step(Frame);
        EngineHost.SetAxis(axis, 0);
        EngineHost.Step(Frame);
    }

    public static Vector3Int Offset(Vector3Int cell, int x, int y)
    {
        return new Vector3Int(cell.x + x, cell.y + y, cell.z);
    }

    public static Vector3Int Cell(MapPlayer bee)
    {
        Vector3 position = bee.transform.localPosition;
        return new Vector3Int(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.y), 0);
    }

    // Shows a fresh map with both bees on the hive, clears its obstacles and slow cells, and opens
    // four cells of room around the hive.
    public static Vector3Int OpenMap()
    {
        Load();
        Scene.mapScreen.gameObject.SetActive(true);
        Scene.mapScreen.StartCoroutine(Scene.mapScreen.ExecuteViewTurn(0));
        MapGenerator generator = Scene.generator;
        generator.obstaclePos.Clear();
        generator.slowPos.Clear();
        generator.goalPos = Game.Offset(generator.startPos, 0, 4);
        generator.botLeftCell = Game.Offset(generator.startPos, -4, -4);
        generator.topRightCell = Game.Offset(generator.startPos, 4, 4);
        return generator.startPos;
    }

    // Replays both lists on the map, as the map action turn does, with steps of 0.1 s, and
    // returns the cells that each bee passes through.
    public static List<Vector3Int>[] Replay(List<DanceInput> playerOne, List<DanceInput> playerTwo)
    {
        List<Vector3Int>[] cells = { new List<Vector3Int>(), new List<Vector3Int>() };
        Scene.mapScreen.StartCoroutine(Scene.mapScreen.ExecuteMapTurn(playerOne, playerTwo, 5, 0, 0.1f));
        double end = Time.time + Math.Max(playerOne.Count, playerTwo.Count) * 0.1 + 0.2;
        RunUntil(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                Vector3Int cell = Cell(Scene.mapPlayers[i]);
                if (cells[i].Count == 0 || cells[i][cells[i].Count - 1] != cell)
                {
                    cells[i].Add(cell);
                }
            }
            return Time.time >= end;
        });
        return cells;
    }
}
