/*
 * Builds a random grid puzzle and paints it onto two tilemaps. SetupMap sizes a layout from the
 * inclusive cell bounds botLeftCell and topRightCell. GenerateMap fills that layout, and
 * PopulateMap turns each entry into ground and feature tiles while recording the start, goal,
 * obstacle and slow positions. GenerateMap lays an obstacle wall along the top row, stamps slow
 * patches and obstacle shapes from one shared shape list, then picks a start and a goal cell. It
 * keeps the map only if getBestNSolutions finds a long enough shortest path and a second path that
 * stays close to it, as measured by comparePaths. Each map attempt starts from a fresh array, and
 * when every attempt fails a fixed preset is returned instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Holds the layout as FeatureTypes[x, y], counted from botLeftCell. SetupMap needs the bounds and
/// the serialized tile arrays set first, and each call replaces both tilemaps and every public
/// position field.
/// </summary>
public class MapGenerator : MonoBehaviour
{
  /// <summary>
  /// Empty is the first member and so the default value, which is why a newly allocated layout in
  /// GenerateMap starts with every cell Empty.
  /// </summary>
  enum FeatureTypes { Empty, Start, Goal, Obstacle, Slow };


  public Grid grid;
  /// <summary>
  /// Cell of the start tile after PopulateMap runs; it is reset to zero first, so it stays zero if
  /// the layout holds no Start.
  /// </summary>
  public Vector3Int startPos = Vector3Int.zero;
  public Vector3Int goalPos = Vector3Int.zero;
  /// <summary>
  /// Filled by PopulateMap in scan order, x outer and y inner, with tilemap cell coordinates rather
  /// than layout indices; slowPos is filled the same way.
  /// </summary>
  public List<Vector3Int> obstaclePos = new List<Vector3Int>();
  public List<Vector3Int> slowPos = new List<Vector3Int>();


  /// <summary>
  /// Inclusive bounds: botLeftCell (0,0) with topRightCell (17,9) gives a layout 18 cells wide and
  /// 10 tall.
  /// </summary>
  public Vector3Int botLeftCell;
  public Vector3Int topRightCell;

  [SerializeField] Tilemap ground;
  [SerializeField] Tilemap features;

  /// <summary>
  /// PopulateMap reads indexes 0, 1, 3 and 7, so this array needs at least eight entries; obstacles
  /// needs two and the other arrays need one each.
  /// </summary>
  [SerializeField] Tile[] groundTiles;
  [SerializeField] Tile[] obstacles;
  [SerializeField] TileBase[] slows;
  [SerializeField] Tile[] goals;
  [SerializeField] Tile[] starts;


  /// <summary>
  /// Last layout built by SetupMap, indexed [x - botLeftCell.x, y - botLeftCell.y].
  /// </summary>
  FeatureTypes[,] mapLayout;


  /// <summary>
  /// Shapes are indexed [row, column]: GenerateMap adds the row to y and the column to x, so
  /// {{O,O,O,O}} spans four x cells and one y cell. Obstacle entries mark the filled cells and
  /// Empty entries leave the map alone. The same list shapes both slow patches and obstacles.
  /// </summary>
  static List<FeatureTypes[,]> obstructions = new List<FeatureTypes[,]>()
  {
    // Four in a line.
    new FeatureTypes[,]{{FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle }},
    // Four vertically.
    new FeatureTypes[,]{{FeatureTypes.Obstacle }, {FeatureTypes.Obstacle}, {FeatureTypes.Obstacle}, {FeatureTypes.Obstacle}},

    new FeatureTypes[,]{{FeatureTypes.Obstacle, FeatureTypes.Obstacle }, {FeatureTypes.Obstacle, FeatureTypes.Obstacle }} ,

    new FeatureTypes[,]{{FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty }, {FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle }, {FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle }} ,

    new FeatureTypes[,]{{FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty }, {FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle }, {FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty }} ,

    new FeatureTypes[,]{{FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle }, {FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle }, {FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty }}
  };

  /// <summary>
  /// Fallback layouts, each 10 rows of 18 entries in the row-per-y form that printMap logs. The
  /// last row is the top (y = height - 1) and holds the same kind of obstacle wall that generated
  /// maps get.
  /// </summary>
  static List<FeatureTypes[,]> defaultMaps = new List<FeatureTypes[,]>(){
new FeatureTypes[,]{{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Goal, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Start, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Slow},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Slow},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow},{FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Slow}},
new FeatureTypes[,]{{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Start, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Goal, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle}},
new FeatureTypes[,]{{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Start, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Goal, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle}},
new FeatureTypes[,]{{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Start, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty},{FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Slow, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Empty, FeatureTypes.Goal, FeatureTypes.Empty},{FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle, FeatureTypes.Obstacle}}
};

  /// <summary>
  /// Number of obstacle shapes GenerateMap tries to stamp in each attempt.
  /// </summary>
  public int obstructionCount = 7;
  /// <summary>
  /// Used three ways: as the number of whole-map attempts, as the tries per obstacle shape, and as
  /// the tries for a start and goal pair.
  /// </summary>
  public int randomAttempts = 10;

  /// <summary>
  /// Upper bound on comparePaths between the shortest path and another path; a pair is accepted
  /// only when some alternative scores at or below it.
  /// </summary>
  public int minPathDiff = 9;
  /// <summary>
  /// The n passed to getBestNSolutions. Acceptance needs a second path, so a value below 2 lets no
  /// pair pass and every call ends with a preset.
  /// </summary>
  public int maxPathOptions = 3;
  /// <summary>
  /// Minimum number of cells in the shortest path, counting both ends; 12 cells means 11 moves.
  /// </summary>
  public int minShortestPath = 12;
  /// <summary>
  /// Number of slow patches stamped in each attempt.
  /// </summary>
  public int slowCount = 5;

  /// <summary>
  /// When set, each accepted generated map is logged through printMap in the same initializer form
  /// that defaultMaps uses.
  /// </summary>
  public bool doPrintMap = false;

  public void SetupMap()
  {
    // Width and height are inclusive spans: x from 2 to 5 gives 5 - 2 + 1 = 4 columns.
    mapLayout = GenerateMap(topRightCell.x - botLeftCell.x + 1, topRightCell.y - botLeftCell.y + 1);

    // Passes the same bounds that sized the layout, so each layout index maps to one tile cell.
    PopulateMap(botLeftCell, topRightCell, mapLayout);
  }

  void PopulateMap(Vector3Int botLeft, Vector3Int topRight, FeatureTypes[,] map)
  {
    // Copy of the corner whose x and y are overwritten in the loops; z stays botLeft.z for every
    // placed tile.
    Vector3Int tmpPos = botLeft;

    // Cleared first so a repeated SetupMap does not keep positions from an earlier map.
    startPos = Vector3Int.zero;
    goalPos = Vector3Int.zero;

    obstaclePos.Clear();
    slowPos.Clear();

    for (int x = botLeft.x; x <= topRight.x; x++)
    {
      tmpPos.x = x;
      for (int y = botLeft.y; y <= topRight.y; y++)
      {
        tmpPos.y = y;

        TileBase groundTileToPlace = null;

        // About 70% of cells get groundTiles[3] and the rest get groundTiles[0]; the feature cases
        // below may override this choice.
        if (UnityEngine.Random.Range(0f, 1f) > 0.3f)
        {
          groundTileToPlace = groundTiles[3];
        }
        else
        {
          groundTileToPlace = groundTiles[0];
        }

        // Stays null for Empty cells, and SetTile with a null tile clears that cell, which erases
        // any feature left from an earlier map.
        TileBase featureTileToPlace = null;

        // Converts the tilemap cell back to a layout index; for example, botLeft (-9,-5) and cell
        // (-7,-5) read map[2, 0].
        switch (map[x - botLeft.x, y - botLeft.y])
        {
          case FeatureTypes.Goal:
            // If a layout held several Goal cells, the last one scanned would win; the same holds
            // for Start.
            goalPos = tmpPos;
            featureTileToPlace = goals[0];
            groundTileToPlace = groundTiles[0];
            break;
          case FeatureTypes.Start:
            startPos = tmpPos;
            featureTileToPlace = starts[0];
            groundTileToPlace = groundTiles[3];
            break;
          case FeatureTypes.Obstacle:
            obstaclePos.Add(tmpPos);

            // Obstacles in the top row of the bounds, where GenerateMap lays its wall, get a
            // different feature tile and ground tile from inner obstacles.
            if (y == topRight.y)
            {
              featureTileToPlace = obstacles[1];
              groundTileToPlace = groundTiles[3];
            }
            else
            {
              featureTileToPlace = obstacles[0];
              groundTileToPlace = groundTiles[1];
            }

            break;
          case FeatureTypes.Slow:
            slowPos.Add(tmpPos);
            featureTileToPlace = slows[0];
            groundTileToPlace = groundTiles[7];
            break;
        }

        features.SetTile(tmpPos, featureTileToPlace);
        ground.SetTile(tmpPos, groundTileToPlace);
      }
    }

    // Done once after the loops, so each tile is refreshed against its finished neighbours.
    ground.RefreshAllTiles();
    features.RefreshAllTiles();
  }

  /// <summary>
  /// Returns a layout indexed [x, y] whose top row y = height - 1 is a wall. After randomAttempts
  /// failed attempts it logs an error and returns a transposed preset whose size comes from the
  /// preset, not from width and height.
  /// </summary>
  FeatureTypes[,] GenerateMap(int width, int height)
  {
    for (int attempt = 0; attempt < randomAttempts; attempt++)
    {
      // A new array each attempt, all Empty, so nothing from a failed attempt carries over.
      FeatureTypes[,] map = new FeatureTypes[width, height];

      for (int x = 0; x < width; x++)
      {
        // The top row is a solid wall; the ranges used later for shapes and endpoints stay below
        // it, so nothing overwrites it.
        map[x, height - 1] = FeatureTypes.Obstacle;
      }

      // Slow patches go first, so the obstacle pass can cover parts of them: addObsToMap turns
      // Slow into Obstacle, and the overlap check ignores slow cells.
      for (int i = 0; i < slowCount; i++)
      {
        // The break after one placement means this inner loop runs once per patch, so exactly
        // slowCount patches are stamped with no overlap check, and patches may overlap each other.
        for (int repCount = 0; repCount < randomAttempts; repCount++)
        {
          FeatureTypes[,] obs = obstructions[UnityEngine.Random.Range(0, obstructions.Count)];
          // Integer Random.Range excludes its upper bound, so x runs from 0 to width - columns and
          // the shape fits; for example, width 18 with a 4-wide shape gives x in 0..14, reaching
          // column 17. y tops out at height - rows - 1, which keeps the patch off the wall.
          int x = UnityEngine.Random.Range(0, width - obs.GetLength(1) + 1);
          int y = UnityEngine.Random.Range(0, height - obs.GetLength(0));

          addSlowToMap(map, obs, x, y);
          break;
        }
      }


      // Records whether any obstacle shape has been placed in this attempt.
      bool canContinue = false;

      for (int i = 0; i < obstructionCount; i++)
      {
        for (int repCount = 0; repCount < randomAttempts; repCount++)
        {
          FeatureTypes[,] obs = obstructions[UnityEngine.Random.Range(0, obstructions.Count)];
          // x runs from 1 to width - columns - 1 and y from 2 to height - rows - 2, so obstacles
          // never touch the side columns, the bottom two rows or the row under the wall. For
          // example, height 10 with a 3-row shape gives y in 2..5, covering rows up to 7.
          int x = UnityEngine.Random.Range(1, width - obs.GetLength(1));
          int y = UnityEngine.Random.Range(2, height - obs.GetLength(0) - 1);

          // A spot is rejected only when a filled shape cell lands on an existing obstacle;
          // landing on slow cells is allowed.
          if (!canAddObsToMap(map, obs, x, y))
          {
            continue;
          }

          addObsToMap(map, obs, x, y);
          canContinue = true;

          break;
        }

        // canContinue is set by any successful placement and is not cleared per shape, so this
        // exits only when the first shape finds no spot.
        if (!canContinue)
        {
          break;
        }
      }

      canContinue = false;

      // Endpoints take x in 1..width-2 and y in 1..height-2, which keeps them off the side
      // columns, the bottom row and the wall; they may land on slow cells, which are then
      // overwritten.
      for (int repCount = 0; repCount < randomAttempts; repCount++)
      {
        int hiveX = UnityEngine.Random.Range(1, width - 1);
        int hiveY = UnityEngine.Random.Range(1, height - 1);

        int flowerX = UnityEngine.Random.Range(1, width - 1);
        int flowerY = UnityEngine.Random.Range(1, height - 1);

        // Either endpoint on an obstacle, or both endpoints on one cell, uses up one try.
        if (map[hiveX, hiveY] == FeatureTypes.Obstacle || map[flowerX, flowerY] == FeatureTypes.Obstacle || (hiveX == flowerX && hiveY == flowerY))
        {
          continue;
        }

        // Results come back in order of length, so results[0] is a shortest path.
        var results = getBestNSolutions(map, new int[] { hiveX, hiveY }, new int[] { flowerX, flowerY }, maxPathOptions);

        // For example, with minShortestPath 12, a pair whose shortest route visits 11 cells (10
        // moves) is rejected.
        if (results.Count == 0 || results[0].Count < minShortestPath)
        {
          continue;
        }

        // Starting at 1 compares each other path against the shortest; with fewer than two results
        // nothing is compared and the pair is rejected.
        for(int i = 1; i < results.Count; i++)
        {
          // Accepts when some alternative stays within minPathDiff of the shortest, measured as
          // the largest x gap plus the largest y gap at matching steps.
          if(comparePaths(results[0], results[i]) <= minPathDiff)
          {
            canContinue = true;
            break;
          }
        }

        if (canContinue)
        {
          // Start and Goal are written only after the path check, so the search saw these cells
          // with their earlier contents, Empty or Slow.
          map[hiveX, hiveY] = FeatureTypes.Start;
          map[flowerX, flowerY] = FeatureTypes.Goal;
          break;
        }
      }

      // canContinue was reset before the endpoint loop, so here it reflects only the endpoint
      // search; false moves on to a fresh map.
      if (canContinue)
      {
        if(doPrintMap)
        {
          printMap(map);
        }

        return map;
      }
    }

    Debug.LogError("FAILED TO CREATE MAP!");

    // The presets are written a row of y at a time, as printMap logs them, so they are turned to
    // [x, y] as PopulateMap reads them.
    FeatureTypes[,] preset = defaultMaps[UnityEngine.Random.Range(0, defaultMaps.Count)];
    // For example, a preset of 10 rows by 18 entries becomes turned[18, 10], with preset[9, x]
    // landing at turned[x, 9], the top wall.
    FeatureTypes[,] turned = new FeatureTypes[preset.GetLength(1), preset.GetLength(0)];
    for (int x = 0; x < turned.GetLength(0); x++)
    {
      for (int y = 0; y < turned.GetLength(1); y++)
      {
        turned[x, y] = preset[y, x];
      }
    }

    return turned;
  }

  /// <summary>
  /// Logs the map as a C# initializer, one brace group per y from 0 upward with x running left to
  /// right inside it, which is the same form defaultMaps uses, so a logged map can be pasted in as
  /// a preset.
  /// </summary>
  void printMap(FeatureTypes[,] map)
  {
    string msg = "new FeatureTypes[,]{";
    for (int i = 0; i < map.GetLength(1); i++)
    {
      if(i > 0)
      {
        msg += ",\n";
      }

      msg += "{";

      for (int j = 0; j < map.GetLength(0); j++)
      {
        if(j > 0)
        {
          msg += ", ";
        }

        msg += "FeatureTypes." + map[j,i].ToString();
      }

      msg += "}";
    }

    msg += "}\n";

    Debug.Log(msg);
  }

  /// <summary>
  /// Value equality for whole paths: two paths match when they have the same length and the same
  /// cells in the same order.
  /// </summary>
  class PathEqualityComparer : IEqualityComparer<List<int[]>>
  {
    public bool Equals(List<int[]> x, List<int[]> y)
    {
      if (x.Count != y.Count)
      {
        return false;
      }

      for (int i = 0; i < x.Count; i++)
      {
        if (x[i].Length != y[i].Length)
        {
          return false;
        }

        for (int j = 0; j < x[i].Length; j++)
        {
          if (x[i][j] != y[i][j])
          {
            return false;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// The hash mixes only the x of each cell, so equal paths hash alike and paths that differ only
    /// in y collide; [[1,2],[2,2]] gives 17*23+1 = 392, then 392*23+2 = 9018.
    /// </summary>
    public int GetHashCode(List<int[]> obj)
    {
      int hash = 17;
      for (int i = 0; i < obj.Count; i++)
      {
        hash = hash * 23 + obj[i][0];
      }

      return hash;
    }
  }

  /// <summary>
  /// Compares cells by content, so Dictionary keys built from separate int[] objects with the same
  /// coordinates match; the default comparer would compare array references.
  /// </summary>
  class DestinationEqualityComparer : IEqualityComparer<int[]>
  {
    public bool Equals(int[] x, int[] y)
    {
      if (x.Length != y.Length)
      {
        return false;
      }

      for (int i = 0; i < x.Length; i++)
      {
        if (x[i] != y[i])
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// For example, [3,4] hashes to (17*23+3)*23+4 = 9066.
    /// </summary>
    public int GetHashCode(int[] obj)
    {
      int hash = 17;
      for (int i = 0; i < obj.Length; i++)
      {
        hash = hash * 23 + obj[i];
      }

      return hash;
    }
  }

  /// <summary>
  /// Walks both paths step by step up to the shorter length and tracks the largest x gap and the
  /// largest y gap separately, which may come from different steps, then returns their sum; empty
  /// paths give 0. For example, A (1,1),(2,1),(3,1) against B (1,1),(1,2),(2,2) gives gaps
  /// (0,0),(1,1),(1,1), so 1 + 1 = 2.
  /// </summary>
  int comparePaths(List<int[]> pathA, List<int[]> pathB)
  {
    int maxDiffX = 0;
    int maxDiffY = 0;

    for(int i = 0; i < pathA.Count && i < pathB.Count; i++)
    {
      int diffX = Mathf.Abs(pathA[i][0] - pathB[i][0]);
      int diffY = Mathf.Abs(pathA[i][1] - pathB[i][1]);

      if(diffX > maxDiffX)
      {
        maxDiffX = diffX;
      }

      if(diffY > maxDiffY)
      {
        maxDiffY = diffY;
      }
    }

    return maxDiffX + maxDiffY;
  }

  /// <summary>
  /// Best-first search over whole paths: the frontier holds partial paths from hive, and each round
  /// expands the one with the fewest cells, so finished paths reach results in order of
  /// non-decreasing length. Steps go to in-bounds 4-way neighbours that are not Obstacle and not
  /// already on the same path, and slow cells count like any other. The search ends at n results or
  /// an empty frontier, and each path lists [x, y] cells from hive to flower inclusive.
  /// </summary>
  List<List<int[]>> getBestNSolutions(FeatureTypes[,] map, int[] hive, int[] flower, int n)
  {
    // Number of free spaces in path. The shortest is the best.
    List<List<int[]>> results = new List<List<int[]>>();

    // Frontier of open paths; it begins with the one-cell path holding hive.
    List<List<int[]>> child = new List<List<int[]>>();
    child.Add(new List<int[]>() { hive });

    // Counts how many times each cell has been the end of a popped path.
    Dictionary<int[], int> uniquePoints = new Dictionary<int[], int>(new DestinationEqualityComparer());

    while (child.Count > 0 && results.Count < n)
    {
      int count = -1;
      List<int[]> chosenPath = null;

      // Linear scan for the shortest open path; the strict > keeps the earliest-added path on
      // ties.
      foreach (List<int[]> test in child)
      {
        if (count == -1)
        {
          count = test.Count;
          chosenPath = test;
        }
        else if (count > test.Count)
        {
          count = test.Count;
          chosenPath = test;
        }
      }

      child.Remove(chosenPath);

      int[] dest = chosenPath[chosenPath.Count - 1];
      int destX = dest[0];
      int destY = dest[1];

      bool onPath = false;

      // The count rises even on the visit that finishes at flower.
      if(uniquePoints.ContainsKey(dest))
      {
        uniquePoints[dest] += 1;
      }
      else
      {
        uniquePoints[dest] = 1;
      }

      // A path reaching flower is recorded but may still be extended; no extension can return to
      // flower, because cells are never revisited within one path.
      if (destX == flower[0] && destY == flower[1])
      {
        results.Add(chosenPath);
      }

      // Once a cell has ended more than n popped paths, later paths ending there are dropped; with
      // n = 3, the fourth arrival is not expanded, which caps the work per cell.
      if(uniquePoints[dest] > n)
      {
        continue;
      }

      //Check each direction the path could go if not in the way.
      List<int[]> neighbours = new List<int[]>();

      // Neighbours are added left, down, right, up; with the tie rule above, this order decides
      // which of several equal-length paths is popped first.
      if (destX > 0)
      {
        neighbours.Add(new int[] { destX - 1, destY });
      }

      if (destY > 0)
      {
        neighbours.Add(new int[] { destX, destY - 1 });
      }

      if (destX + 1 < map.GetLength(0))
      {
        neighbours.Add(new int[] { destX + 1, destY });
      }

      if (destY + 1 < map.GetLength(1))
      {
        neighbours.Add(new int[] { destX, destY + 1 });
      }

      foreach (int[] neighbour in neighbours)
      {
        int testX = neighbour[0];
        int testY = neighbour[1];


        if (map[testX, testY] == FeatureTypes.Obstacle)
        {
          continue;
        }

        onPath = false;

        // Rejecting cells already on this path keeps each path free of loops, so every path is
        // finite.
        foreach (int[] pathCell in chosenPath)
        {
          if (pathCell[0] == testX && pathCell[1] == testY)
          {
            onPath = true;
            break;
          }
        }

        if (!onPath)
        {
          // The copied list holds the same int[] cell objects as its parent; cells are not written
          // after creation, so parent and child share them.
          List<int[]> newChild = new List<int[]>(chosenPath);
          newChild.Add(neighbour);
          child.Remove(newChild);
          child.Add(newChild);
        }
      }
    }

    return results;
  }

  /// <summary>
  /// True when no filled shape cell lands on an Obstacle. Nothing here checks bounds, so the
  /// caller's ranges must keep every x + i and y + j inside the map.
  /// </summary>
  bool canAddObsToMap(FeatureTypes[,] map, FeatureTypes[,] obs, int x, int y)
  {
    for (int j = 0; j < obs.GetLength(0); j++)
    {
      for (int i = 0; i < obs.GetLength(1); i++)
      {
        int x_tmp = x + i;
        int y_tmp = y + j;

        if (obs[j, i] == FeatureTypes.Obstacle && map[x_tmp, y_tmp] == FeatureTypes.Obstacle)
        {
          return false;
        }
      }
    }

    return true;
  }

  /// <summary>
  /// Writes Obstacle only over Empty or Slow cells, so any other feature in the footprint stays as
  /// it was; Empty shape entries change nothing.
  /// </summary>
  void addObsToMap(FeatureTypes[,] map, FeatureTypes[,] obs, int x, int y)
  {
    for (int j = 0; j < obs.GetLength(0); j++)
    {
      for (int i = 0; i < obs.GetLength(1); i++)
      {
        int x_tmp = x + i;
        int y_tmp = y + j;

        if (map[x_tmp, y_tmp] == FeatureTypes.Empty || map[x_tmp, y_tmp] == FeatureTypes.Slow)
        {
          if (obs[j, i] == FeatureTypes.Obstacle)
          {
            map[x_tmp, y_tmp] = FeatureTypes.Obstacle;
          }
        }
      }
    }
  }

  /// <summary>
  /// Overwrites every cell under a filled shape entry with Slow, whatever it held before, using the
  /// shape's Obstacle entries as the outline of the patch.
  /// </summary>
  void addSlowToMap(FeatureTypes[,] map, FeatureTypes[,] obs, int x, int y)
  {
    for (int j = 0; j < obs.GetLength(0); j++)
    {
      for (int i = 0; i < obs.GetLength(1); i++)
      {
        int x_tmp = x + i;
        int y_tmp = y + j;

        if (obs[j, i] == FeatureTypes.Obstacle)
        {
          map[x_tmp, y_tmp] = FeatureTypes.Slow;
        }
      }
    }
  }
}
