using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GridData", menuName = "ScriptableObjects/GridData", order = 1)]
public class GridData : ScriptableObject
{
    /// <summary>
    /// Interface describing the main
    /// properties of the grid that is
    /// present in the game
    /// </summary>
    public int gridPaddingPixels;
    public int tileSizePixels;
    public GameObject tilePrefab;
    /// <summary>
    /// Grid positions of empty tiles open at start; matched after truncation to int.
    /// </summary>
    public List<Vector2> beginningAvailableEmptyTiles;
}
