/*
 * A land tile with a level from 1 to 3. Dropping a land of the same type on it raises the level,
 * and dropping a different type lowers it. If the level can't change, the dropped tile takes its
 * place on the grid. Its level sets the buff amount and its land type sets the colour, shown on
 * buffable neighbours when it is hovered or its level changes. A pool tile is a source: clicking
 * it spawns a non-pool copy to drag, and any tile dropped on it is removed.
 */
using UnityEngine;

public class Land : Tile
{
    public enum LandType
    {
        /// <summary>
        /// Values start at 1, so a zero value matches no member and GetBuffColor returns white for
        /// it.
        /// </summary>
        Mountain = 1,
        Forest = 2,
        Lake = 3
    }

    public LandType landType;
    public bool isPool;
    /// <summary>
    /// levelTwoGold is active from level 2, while levelThreeGold and iconGold are active only at
    /// level 3.
    /// </summary>
    public GameObject levelTwoGold;
    public GameObject levelThreeGold;
    public GameObject iconGold;

    /// <summary>
    /// Stays within 1 to 3, because IncreaseLevel and DecreaseLevel step only inside that range and
    /// just log otherwise.
    /// </summary>
    private int level = 1;

    /* --- Level Changed Functions --- */
    public void IncreaseLevel()
    {
        // Example: level 1 goes to 2 and shows levelTwoGold, 2 goes to 3 and adds levelThreeGold
        // and iconGold, and at 3 it logs an error and nothing changes.
        switch (level)
        {
            case 1:
                level++;
                levelTwoGold.SetActive(true);
                break;
            case 2:
                level++;
                levelThreeGold.SetActive(true);
                iconGold.SetActive(true);
                break;
            default:
                Debug.LogError("Can't increase level past: " + level);
                break;
        }
    }

    public void DecreaseLevel()
    {
        // Mirrors IncreaseLevel. At level 1 it writes a plain log rather than an error.
        switch (level)
        {
            case 2:
                level--;
                levelTwoGold.SetActive(false);
                break;
            case 3:
                level--;
                levelThreeGold.SetActive(false);
                iconGold.SetActive(false);
                break;
            default:
                Debug.Log("Can't decrease level past: " + level);
                break;
        }
    }

    /// <summary>
    /// Determine if can increase level  past 3
    /// </summary>
    public bool CanIncreaseLevel()
    {
        return level < 3;
    }

    /// <summary>
    /// Determine if can decrease level past 1
    /// </summary>
    public bool CanDecreaseLevel()
    {
        return level > 1;
    }

    /* --- Tile Reveal Buffing Functions --- */
    public int GetBuffAmount()
    {
        int buffAmount = 0;
        // buffAmount stays 0 for any level outside 1 to 3.
        switch (level)
        {
            case 1:
                buffAmount = GameManager.GetLandBuffAmountLevelOne();
                break;
            case 2:
                buffAmount = GameManager.GetLandBuffAmountLevelTwo();
                break;
            case 3:
                buffAmount = GameManager.GetLandBuffAmountLevelThree();
                break;
        }

        return buffAmount;
    }

    public Color GetBuffColor()
    {
        switch (landType)
        {
            case LandType.Mountain:
                return GameManager.GetMountainBuffColor();
            case LandType.Forest:
                return GameManager.GetForestBuffColor();
            case LandType.Lake:
                return GameManager.GetLakeBuffColor();
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Returns true for a revealed (available) empty tile or a Creature of the same land type. It
    /// returns false for null, hidden empty tiles, monuments and other tiles.
    /// </summary>
    private bool CanBuffAdjacentTile(Tile adjacentTile)
    {
        if (adjacentTile != null)
        {
            // Can buff empty tile once it is revealed
            var emptyTile = adjacentTile as EmptyTile;
            if (emptyTile != null && emptyTile.GetIsAvailable())
            {
                return true;
            }

            // Can't increment creature if type is different
            var creatureTile = adjacentTile as Creature;
            return creatureTile != null && creatureTile.landType == landType;
        }

        return false;
    }

    private void ShowAdjacentBuffAmounts()
    {
        // Neighbours come from Grid's adjacency map, which holds empty tiles and monuments found
        // at Awake plus tiles later put in through Grid.ReplaceTile. A land with no entry shows
        // nothing.
        if (Grid.TryGetAdjacentTiles(this, out var adjacentTiles))
        {
            if (CanBuffAdjacentTile(adjacentTiles.northTile))
            {
                adjacentTiles.northTile.ShowBuffInteger(GetBuffAmount(), GetBuffColor());
            }

            if (CanBuffAdjacentTile(adjacentTiles.southTile))
            {
                adjacentTiles.southTile.ShowBuffInteger(GetBuffAmount(), GetBuffColor());
            }

            if (CanBuffAdjacentTile(adjacentTiles.eastTile))
            {
                adjacentTiles.eastTile.ShowBuffInteger(GetBuffAmount(), GetBuffColor());
            }

            if (CanBuffAdjacentTile(adjacentTiles.westTile))
            {
                adjacentTiles.westTile.ShowBuffInteger(GetBuffAmount(), GetBuffColor());
            }
        }
    }

    private void HideAdjacentBuffAmounts()
    {
        if (Grid.TryGetAdjacentTiles(this, out var adjacentTiles))
        {
            // All four neighbours are hidden whether or not they were buffed. A neighbour without
            // a buff indicator ignores the call.
            adjacentTiles.northTile?.HideBuffInteger();
            adjacentTiles.southTile?.HideBuffInteger();
            adjacentTiles.eastTile?.HideBuffInteger();
            adjacentTiles.westTile?.HideBuffInteger();
        }
    }

    /* --- Tile Functions --- */
    public override void OnTileReleasedOverThisTile(Tile tile)
    {
        // This to allow us to have one pool tile + make copies
        if (isPool)
        {
            // The pool itself never changes and only consumes what is dropped on it.
            tile.Remove();
            return;
        }

        // Check if the released tile is ALSO a land tile
        if (tile is Land released)
        {
            if (released.landType == landType) // Released tile is same type as this land tile
            {
                if (CanIncreaseLevel())
                {
                    IncreaseLevel();
                    tile.Remove();

                    ShowAdjacentBuffAmounts();
                }
                else // Cannot increase level because level is already max
                {
                    // At max level the dropped tile is still consumed.
                    ShowAdjacentBuffAmounts(); // Show that we can affect the surrounding tiles though (also fixes a bug)
                    tile.Remove();
                }
            }
            else if (released.landType != landType && CanDecreaseLevel()) // Can decrease level
            {
                // Reached only for a different type when the level is above 1.
                DecreaseLevel();
                tile.Remove();

                ShowAdjacentBuffAmounts();
            }
            else // Can't increase or decrease? then we are just swapping
            {
                // Swap tiles!
                var gridPosition = GetGridPosition();
                // Reached when the types differ at level 1. Example: a Forest dropped on a level-1
                // Mountain takes over its cell and adjacency entry. The grid position is read
                // first because Remove then destroys this tile.
                Grid.ReplaceTile(this, tile);

                tile.SetWorldPositionFromGrid(gridPosition);
                // Marks the incoming tile as placed, so it can no longer be grabbed and its hover
                // buffs work.
                tile.SetIsPlaced();
                Remove();
            }
        }
    }

    public override void OnReleaseInEmptySpace()
    {
        // A land dropped outside any tile is destroyed.
        Remove();
    }

    /* --- Natively Called Mono Functions --- */
    protected override void OnMouseDown()
    {
        // Check that we are a pool tile
        if (isPool)
        {
            // We need to create a new instance
            if (GameManager.CanGrabCreatureOrLandTile())
            {
                var newTile = Instantiate(this);
                // Instantiate copies isPool, so the copy must be reset or it would act as another
                // pool.
                newTile.isPool = false;

                GrabManager.RegisterCurrentlyGrabbedTile(newTile);
            }
        }
    }

    protected override void OnMouseEnter()
    {
        // Hover buffs are shown only for placed, non-pool lands while nothing is being grabbed.
        if (!GrabManager.IsGrabbing() && !isPool && isPlaced)
        {
            ShowAdjacentBuffAmounts();
        }

        base.OnMouseEnter();
    }

    protected override void OnMouseExit()
    {
        if (!GrabManager.IsGrabbing() && !isPool && isPlaced)
        {
            HideAdjacentBuffAmounts();
        }

        base.OnMouseExit();
    }
}
