/*
 * Converts grid coordinates to world positions, where each grid step spans tile size plus padding
 * in pixels divided by 100. It also converts back and compares grid positions by truncated integer
 * coordinates.
 */
using UnityEngine;

public static class TileUtilities
{
    public static Vector2 TilePositionToWorldSpacePosition(Vector2 position)
    {
        // Reads Grid's static values, which are -1 when no Grid instance exists. Example: tile
        // 100, padding 10 and x = 2 give 2 + 0.2 = 2.2.
        var x = (position.x * Grid.TileSizePixels()) / 100f + ((position.x * Grid.GridPaddingPixels()) / 100f);
        var y = (position.y * Grid.TileSizePixels()) / 100f + ((position.y * Grid.GridPaddingPixels()) / 100f);

        return new Vector2(x, y);
    }

    public static Vector2 TilePositionToWorldSpacePosition(Vector2 position, int tileSizePixels, int gridPaddingPixels)
    {
        var x = (position.x * tileSizePixels) / 100f + ((position.x * gridPaddingPixels) / 100f);
        var y = (position.y * tileSizePixels) / 100f + ((position.y * gridPaddingPixels) / 100f);

        return new Vector2(x, y);
    }

    public static Vector2 WorldSpacePositionToTilePosition(Vector2 position)
    {
        // The inverse mapping: 2.2 / (100 + 10) * 100 gives 2.
        var x = position.x / (Grid.TileSizePixels() + Grid.GridPaddingPixels()) * 100f;
        var y = position.y / (Grid.TileSizePixels() + Grid.GridPaddingPixels()) * 100f;

        return new Vector2(x, y);
    }

    public static Vector2 WorldSpacePositionToTilePosition(Vector2 position, int tileSizePixels, int gridPaddingPixels)
    {
        var x = position.x / (tileSizePixels + gridPaddingPixels) * 100f;
        var y = position.y / (tileSizePixels + gridPaddingPixels) * 100f;

        return new Vector2(x, y);
    }

    public static bool CompareGridPositions(Vector2 A, Vector2 B)
    {
        // The int cast truncates toward zero, so 1.9 and 1.0 match, and so do -0.5 and 0.5.
        return (int) A.x == (int) B.x && (int) A.y == (int) B.y;
    }
}
