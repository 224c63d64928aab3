using System.Reflection;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class MapGeneratorTests
{
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static Tile[] Tiles(int count)
    {
        Tile[] tiles = new Tile[count];
        for (int i = 0; i < count; i++)
        {
            tiles[i] = new Tile();
        }
        return tiles;
    }

    [Fact]
    public void SetupMapBlocksTheTopRowAndPlacesHiveAndFlowerOnFreeCells()
    {
        GameObject gridObject = new GameObject("Grid");
        MapGenerator generator = gridObject.AddComponent<MapGenerator>();
        generator.grid = gridObject.AddComponent<Grid>();
        generator.botLeftCell = new Vector3Int(-8, -5, 0);
        generator.topRightCell = new Vector3Int(9, 4, 0);
        Set(generator, "ground", new GameObject("Ground").AddComponent<Tilemap>());
        Set(generator, "features", new GameObject("Features").AddComponent<Tilemap>());
        Set(generator, "groundTiles", Tiles(8));
        Set(generator, "obstacles", Tiles(2));
        Set(generator, "slows", Tiles(1));
        Set(generator, "goals", Tiles(1));
        Set(generator, "starts", Tiles(1));

        generator.SetupMap();

        for (int x = -8; x <= 9; x++)
        {
            Assert.Contains(new Vector3Int(x, 4, 0), generator.obstaclePos);
        }
        Assert.NotEqual(generator.startPos, generator.goalPos);
        Assert.DoesNotContain(generator.startPos, generator.obstaclePos);
        Assert.DoesNotContain(generator.goalPos, generator.obstaclePos);
    }
}
