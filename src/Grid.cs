using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defines the grid contained within the game board
/// </summary>
public class Grid : MonoBehaviour
{
    /// <summary>
    /// The structure that adjacentTileMap expects
    /// </summary>
    [System.Serializable]
    public class GridTuple
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// Represents the indexes of all tiles that are either North/South/
    /// East/West of the current one.
    ///
    /// Note: these indexes are allowed to be null
    /// </summary>
    public class AdjacentTiles
    {
        public Tile northTile;
        public Tile southTile;
        public Tile eastTile;
        public Tile westTile;
    }

    // Interface for changing grid properties
    public GridData gridData;

    [Header("Tile Placement")]
    // (TEMP) Used only for testing purposes
    public Tile tileToPlace;
    public Vector2 placeTileAt;

    [Header("Grid Generation")]
    public Transform gridParent;
    public int tileRectangleX;
    public int tileRectangleY;
    public List<GridTuple> individualTilePositions = new List<GridTuple>();

    // Quick and dirty singleton implementation
    private static Grid instance;

    // Table of all creature tiles associated with their
    // surrounding tiles
    public Dictionary<Tile, AdjacentTiles> adjacentTileMap = new Dictionary<Tile, AdjacentTiles>();

    /// <summary>
    /// The last Grid to wake becomes the instance, after an error is logged. The map is built here
    /// in Awake, so lookups made from other scripts' Start already see it.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("Two GRIDS in the scene");
        }
        instance = this;

        PopulateAdjacentTileMap();
    }

    /// <summary>
    /// Editor function: fills the tileRectangleX by tileRectangleY rectangle from (0,0), and each
    /// of individualTilePositions, with copies of the tile prefab under gridParent
    /// </summary>
    [ContextMenu("Generate Grid")]
    public void GenerateGrid()
    {
        for (int x = 0; x < tileRectangleX; x++)
        {
            for (int y = 0; y < tileRectangleY; y++)
            {
                GenerateTileAt(x, y);
            }
        }

        foreach (var tilePosition in individualTilePositions)
        {
            GenerateTileAt(tilePosition.x, tilePosition.y);
        }
    }

    /// <summary>
    /// Editor function: places a copy of tileToPlace under gridParent at placeTileAt
    /// </summary>
    [ContextMenu("Place Tile")]
    public void PlaceTile()
    {
        var newTile = Instantiate(tileToPlace, gridParent);
        newTile.SetWorldPositionFromGrid(placeTileAt, gridData.tileSizePixels, gridData.gridPaddingPixels);
    }

    private void GenerateTileAt(int x, int y)
    {
        var newTile = Instantiate(gridData.tilePrefab, gridParent).GetComponent<Tile>();
        newTile.SetWorldPositionFromGrid(x, y, gridData.tileSizePixels, gridData.gridPaddingPixels);
    }

    /// <summary>
    /// Populate adjacentTileMap
    /// </summary>
    private void PopulateAdjacentTileMap()
    {
        // Only Tile objects active in the scene at this moment are found. Tiles instantiated
        // later, such as pool copies, never get their own entry here.
        var gridTiles = FindObjectsOfType<Tile>();

        foreach (var tile in gridTiles)
        {
            // Everything with tile creature functionality has been preplaced
            if (tile is EmptyTile || tile is Monument)
            {
                AdjacentTiles adjacentTiles = new AdjacentTiles();

                // North is +y and east is +x in grid space.
                TryFindTileAt(tile.GetGridPosition() + new Vector2(0f, 1f), gridTiles, out adjacentTiles.northTile);
                TryFindTileAt(tile.GetGridPosition() + new Vector2(0f, -1f), gridTiles, out adjacentTiles.southTile);
                TryFindTileAt(tile.GetGridPosition() + new Vector2(1f, 0f), gridTiles, out adjacentTiles.eastTile);
                TryFindTileAt(tile.GetGridPosition() + new Vector2(-1f, 0f), gridTiles, out adjacentTiles.westTile);
                // Dictionary.Add throws on a duplicate key. Each tile appears once in the array,
                // so that cannot happen here.
                adjacentTileMap.Add(tile, adjacentTiles);
            }

            var emptyTile = tile as EmptyTile;
            if (emptyTile != null)
            {
                // Every empty tile starts hidden. Only cells listed in
                // gridData.beginningAvailableEmptyTiles are opened, compared after truncating to
                // int.
                emptyTile.SetIsAvailable(false);

                foreach (var availableEmptyTile in gridData.beginningAvailableEmptyTiles)
                {
                    if (TileUtilities.CompareGridPositions(tile.GetGridPosition(), availableEmptyTile))
                    {
                        emptyTile.SetIsAvailable(true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear scan over the whole array, so building the map costs tiles × tiles comparisons. If
    /// two qualifying tiles share a cell, the first one in the array wins.
    /// </summary>
    private bool TryFindTileAt(Vector2 gridPosition, Tile[] gridTiles, out Tile tile)
    {
        tile = null;
        foreach (var gridTile in gridTiles)
        {
            if (gridTile is EmptyTile || gridTile is Monument)
            {
                if (TileUtilities.CompareGridPositions(gridTile.GetGridPosition(), gridPosition))
                {
                    tile = gridTile;
                    break;
                }
            }
        }

        return tile != null;
    }

    /// <summary>
    /// Reveals, if present and hidden, an empty tile around a given position
    /// Uses predefined reveal offsets to determine valid empty tiles to reveal
    /// </summary>
    /// <param name="position">Position to reveal empty tiles around</param>
    /// <param name="revealOffsets">Predefined offsets which determine which tiles are affected by this</param>
    public static void RevealEmptyTilesAround(Vector2 position, List<Vector2> revealOffsets)
    {
        if (instance != null)
        {
            // Offsets are resolved against the scene, not adjacentTileMap, so they may reach cells
            // that are not direct neighbours.
            foreach (var offset in revealOffsets)
            {
                var gridTiles = FindObjectsOfType<Tile>();
                if (instance.TryFindTileAt(position + offset, gridTiles, out var tile))
                {
                    // ONLY handle EmptyTile scenarios
                    var emptyTile = tile as EmptyTile;
                    // Tiles that are already open and tiles that are not empty are left untouched.
                    if (emptyTile != null && !emptyTile.GetIsAvailable())
                    {
                        emptyTile.SetIsAvailable(true);
                    }
                }
            }
        }
        else
        {
            Debug.LogError("Failed to get Grid Instance");
        }
    }

    /// <summary>
    /// Replaces an existing tile and places the new tile
    /// in its place with the same world-space.
    ///
    /// Also maintains all the tiles adjacent map values.
    /// </summary>
    /// <param name="existingTile">Tile to replace</param>
    /// <param name="newTile">Tile to replace with</param>
    public static void ReplaceTile(Tile existingTile, Tile newTile)
    {
        if (instance != null)
        {
            // If existingTile has no entry, nothing changes and nothing is logged.
            if (instance.adjacentTileMap.TryGetValue(existingTile, out var existingAdjacentTiles))
            {
                // A neighbour's back-link is only rewired when that neighbour is itself a key in
                // the map.
                if (existingAdjacentTiles.northTile != null &&
                    instance.adjacentTileMap.TryGetValue(existingAdjacentTiles.northTile, out var northTileAdjacentTiles))
                {
                    northTileAdjacentTiles.southTile = newTile;
                }
                if (existingAdjacentTiles.southTile != null &&
                    instance.adjacentTileMap.TryGetValue(existingAdjacentTiles.southTile, out var southTileAdjacentTiles))
                {
                    southTileAdjacentTiles.northTile = newTile;
                }
                if (existingAdjacentTiles.eastTile != null &&
                    instance.adjacentTileMap.TryGetValue(existingAdjacentTiles.eastTile, out var eastTileAdjacentTiles))
                {
                    eastTileAdjacentTiles.westTile = newTile;
                }
                if (existingAdjacentTiles.westTile != null &&
                    instance.adjacentTileMap.TryGetValue(existingAdjacentTiles.westTile, out var westTileAdjacentTiles))
                {
                    westTileAdjacentTiles.eastTile = newTile;
                }

                // The new entry copies the four links; the old AdjacentTiles object is dropped.
                AdjacentTiles newTileAdjacentTiles = new AdjacentTiles();
                newTileAdjacentTiles.northTile = existingAdjacentTiles.northTile;
                newTileAdjacentTiles.southTile = existingAdjacentTiles.southTile;
                newTileAdjacentTiles.eastTile = existingAdjacentTiles.eastTile;
                newTileAdjacentTiles.westTile = existingAdjacentTiles.westTile;

                instance.adjacentTileMap.Remove(existingTile);
                // Add throws if newTile is already a key, so the removal must come first when
                // newTile equals existingTile.
                instance.adjacentTileMap.Add(newTile, newTileAdjacentTiles);
            }
        }
        else
        {
            Debug.LogError("Failed to ReplaceTile, Grid instance null");
        }
    }

    public static bool TryGetAdjacentTiles(Tile tile, out AdjacentTiles adjacentTiles)
    {
        adjacentTiles = null;

        // A false result covers both a missing instance and a tile with no entry.
        if (instance != null)
        {
            instance.adjacentTileMap.TryGetValue(tile, out adjacentTiles);
        }
        else
        {
            Debug.LogError("Failed to GetAdjacentTiles, Grid instance null");
        }

        return adjacentTiles != null;
    }

    /* --- Informational Functions --- */
    public static int TileSizePixels()
    {
        if (instance != null)
        {
            return instance.gridData.tileSizePixels;
        }

        // -1 is returned as a sentinel. TilePositionToWorldSpacePosition will still compute a
        // value with it.
        Debug.LogError("Failed to get tileSizePixels");
        return -1;
    }

    public static int GridPaddingPixels()
    {
        if (instance != null)
        {
            return instance.gridData.gridPaddingPixels;
        }

        Debug.LogError("Failed to get gridPaddingPixels");
        return -1;
    }

    public static GameObject TilePrefab()
    {
        if (instance != null)
        {
            return instance.gridData.tilePrefab;
        }

        Debug.LogError("Failed to get tilePrefab");
        return null;
    }
}
