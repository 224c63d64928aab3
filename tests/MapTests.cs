/*
 * Checks the map half of the game: the view turn that shows a new map, how replayed move lists
 * walk the bees across the grid, and how SetupMap places obstacles, the hive and the flower. Most
 * tests start from Game.OpenMap, which leaves room from four cells left and below the hive to four
 * right and above, with the flower four cells up. Each test then adds only the cells it needs
 * before Game.Replay plays the lists and collects each bee's cells. ShortestRoute, a breadth-first
 * search, checks that generated maps can be crossed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MapTests
{
    static List<DanceInput> Moves(params DanceInput[] moves)
    {
        return new List<DanceInput>(moves);
    }

    static Vector3Int Last(List<Vector3Int> cells)
    {
        return cells[cells.Count - 1];
    }

    [Fact]
    public void TheViewTurnDrawsANewMapWithTheBeesHiddenOnTheHiveForItsViewTime()
    {
        Game.Load();
        Scene.gameController.ToggleAttacksAllowed(false);
        Scene.gameController.StartGame();
        // Waits for the map screen to appear, then times from that frame until the zoom-in tween
        // starts.
        Game.RunUntil(() => Scene.mapScreen.gameObject.activeInHierarchy);
        float shown = Time.time;
        MapGenerator generator = Scene.generator;

        Assert.Equal("Hive", Scene.features.GetTile(generator.startPos).name);
        Assert.Equal("Flower", Scene.features.GetTile(generator.goalPos).name);
        foreach (MapPlayer bee in Scene.mapPlayers)
        {
            Assert.False(bee.gameObject.activeSelf);
            Assert.Equal(generator.startPos, Game.Cell(bee));
        }
        Vector3 flower = Scene.flowerParticle.transform.localPosition;
        // The flower particle sits half a cell right of and a quarter cell above the goal cell's
        // corner.
        Assert.Equal(new Vector3(generator.goalPos.x + 0.5f, generator.goalPos.y + 0.25f, 0), flower);
        Game.RunUntil(() => SceneTransition.instance.zoomInPositionTween.enabled);
        float viewTime = Scene.gameController.mapViewTimeNoAttack;
        // With attacks off, the view lasts mapViewTimeNoAttack, with 0.01 s allowed early and 0.05
        // s allowed late.
        Assert.InRange(Time.time - shown, viewTime - 0.01f, viewTime + 0.05f);
    }

    [Fact]
    public void AReplayedListMovesTheBeeCellByCellWhileObstaclesAndTheEdgeBlock()
    {
        Vector3Int hive = Game.OpenMap();
        Scene.generator.obstaclePos.Add(Game.Offset(hive, 1, 0));
        // The obstacle blocks the first move right, and the new top edge, one row up, blocks the
        // second up.
        Scene.generator.topRightCell = Game.Offset(hive, 4, 1);

        List<Vector3Int>[] cells = Game.Replay(Moves(DanceInput.right, DanceInput.up, DanceInput.up, DanceInput.left), Moves());

        // Trace: right is blocked, up reaches (0,1), up is blocked, and left reaches (-1,1).
        // Replay records a cell only when it changes, so the hive and those two cells remain.
        Assert.Equal(new[] { hive, Game.Offset(hive, 0, 1), Game.Offset(hive, -1, 1) }, cells[0]);
    }

    [Fact]
    public void LandingOnASlowCellTurnsTheNextMoveIntoAWait()
    {
        Vector3Int hive = Game.OpenMap();
        Scene.generator.slowPos.Add(Game.Offset(hive, 1, 0));
        List<DanceInput> moves = Moves(DanceInput.right, DanceInput.up, DanceInput.up);

        List<Vector3Int>[] cells = Game.Replay(moves, Moves());

        // Landing on the slow cell rewrites the caller's list, turning the second move into wait,
        // so only the third move, up, takes the bee from (1,0) to (1,1).
        Assert.Equal(DanceInput.wait, moves[1]);
        Assert.Equal(Game.Offset(hive, 1, 1), Last(cells[0]));
    }

    [Fact]
    public void AnAttackStunsAnAdjacentBeeAndADefendedOneStunsTheAttackerForTwoSteps()
    {
        Vector3Int hive = Game.OpenMap();
        // Both bees start on the hive, and the attack leaves the second bee only one of its two
        // ups.
        List<Vector3Int>[] cells = Game.Replay(Moves(DanceInput.attack), Moves(DanceInput.up, DanceInput.up));
        Assert.Equal(Game.Offset(hive, 0, 1), Last(cells[1]));

        hive = Game.OpenMap();
        // Against a defend, the attacker's up is lost and only its right is taken.
        cells = Game.Replay(Moves(DanceInput.attack, DanceInput.up, DanceInput.right), Moves(DanceInput.defend));
        Assert.Equal(Game.Offset(hive, 1, 0), Last(cells[0]));

        hive = Game.OpenMap();
        // After the left and the right the bees are two cells apart, so the second bee's up goes
        // through to (1,1).
        cells = Game.Replay(Moves(DanceInput.left, DanceInput.attack), Moves(DanceInput.right, DanceInput.up));
        Assert.Equal(Game.Offset(hive, 1, 1), Last(cells[1]));
    }

    [Fact]
    public void ABeeOnTheFlowerTakesNectar()
    {
        Vector3Int hive = Game.OpenMap();
        Scene.generator.goalPos = Game.Offset(hive, 0, 1);

        // The first bee goes up onto the flower and back down to the hive, while the second only
        // moves right and never reaches the flower.
        Game.Replay(Moves(DanceInput.up, DanceInput.down), Moves(DanceInput.right));

        Assert.True(Scene.mapPlayers[0].HasNectar() && Scene.mapPlayers[0].nectarEffect.emission.enabled);
        Assert.False(Scene.mapPlayers[1].HasNectar() || Scene.mapPlayers[1].nectarEffect.emission.enabled);
        Assert.Equal(GameController.GameStatus.Player1Wins, Scene.mapScreen.GameStatus());
    }

    // The fewest moves from the hive to the flower, around the obstacles and inside the map.
    static int ShortestRoute(MapGenerator generator)
    {
        Dictionary<Vector3Int, int> moves = new Dictionary<Vector3Int, int> { { generator.startPos, 0 } };
        Queue<Vector3Int> open = new Queue<Vector3Int>();
        open.Enqueue(generator.startPos);
        while (open.Count > 0)
        {
            Vector3Int cell = open.Dequeue();
            foreach (Vector3Int step in new[] { new Vector3Int(1, 0, 0), new Vector3Int(-1, 0, 0), new Vector3Int(0, 1, 0), new Vector3Int(0, -1, 0) })
            {
                Vector3Int next = Game.Offset(cell, step.x, step.y);
                // Both corners are inclusive. Obstacles block, slow cells are ignored, and the
                // dictionary marks each cell as seen, so each cell is queued only once.
                if (next.x >= generator.botLeftCell.x && next.x <= generator.topRightCell.x && next.y >= generator.botLeftCell.y
                    && next.y <= generator.topRightCell.y && !generator.obstaclePos.Contains(next) && !moves.ContainsKey(next))
                {
                    moves[next] = moves[cell] + 1;
                    open.Enqueue(next);
                }
            }
        }
        // An unreachable flower gives -1.
        return moves.TryGetValue(generator.goalPos, out int count) ? count : -1;
    }

    [Fact]
    public void SetupMapBlocksTheTopRowAndPutsTheHiveAndFlowerOnFreeCellsFarEnoughApart()
    {
        Game.Load();
        MapGenerator generator = Scene.generator;
        for (int seed = 0; seed < 5; seed++)
        {
            UnityEngine.Random.InitState(seed);
            generator.SetupMap();

            for (int x = generator.botLeftCell.x; x <= generator.topRightCell.x; x++)
            {
                // Every cell of the top row, across the full width, must be an obstacle.
                Assert.Contains(new Vector3Int(x, generator.topRightCell.y, 0), generator.obstaclePos);
            }
            Assert.DoesNotContain(generator.startPos, generator.obstaclePos);
            Assert.DoesNotContain(generator.goalPos, generator.obstaclePos);
            // ShortestRoute counts moves, so one more counts the cells on the route, hive
            // included; for example, 5 moves cover 6 cells. An unreachable flower gives 0 here.
            Assert.True(ShortestRoute(generator) + 1 >= generator.minShortestPath);
        }
    }

    [Fact]
    public void WhenEveryTryFailsAPresetMapIsDrawn()
    {
        Game.Load();
        MapGenerator generator = Scene.generator;
        // With no random attempts allowed, SetupMap must fall back to the preset map.
        generator.randomAttempts = 0;

        generator.SetupMap();

        Assert.Equal("Hive", Scene.features.GetTile(generator.startPos).name);
        Assert.Equal("Flower", Scene.features.GetTile(generator.goalPos).name);
        // The top-left corner cell must hold the Border tile, and the flower must be reachable in
        // at least one move.
        Assert.Equal("Border", Scene.features.GetTile(new Vector3Int(generator.botLeftCell.x, generator.topRightCell.y, 0)).name);
        Assert.True(ShortestRoute(generator) > 0);
    }
}
