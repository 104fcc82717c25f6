using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Tile interface that defines what some of the properties of a tile should be
/// Also defines how a tile is interacted with (both via visuals and game state changes)
/// </summary>
public class Tile : MonoBehaviour
{
    /// <summary>
    /// Serialized but hidden, so grid positions set in the editor carry over into play.
    /// </summary>
    [SerializeField, HideInInspector]
    private Vector2 gridPosition;
    [Header("Editor Functions")]
    private Vector2 placeAtGridPosition = Vector2.zero; // We use this to create new objects in the editor

    public Animator borderLightAnimator;
    public BuffIndicator buffIndicator;
    public bool canBeGrabbed;
    public Collider2D clickCollider;
    public string grabbingSortingLayerName;
    public string tileSortingLayerName;
    public SortingGroup sortingGroup;
    public GameObject softBorder;

    protected bool isPlaced;

    /// <summary>
    /// Must match the bool parameter name in the border Animator.
    /// </summary>
    private string kBorderLightAnimationToggle = "IsHovering";

    // This is considered the upper left corner of the tile in relation
    // to where we are clicking on our mouse
    private Vector2 mouseOffsetOnClick;

    /// <summary>
    /// Sets the world position of this tile given
    /// integer grid positions
    /// </summary>
    public void SetWorldPositionFromGrid(int x, int y, int tileSizePixels = -1, int gridPaddingPixels = -1)
    {
        SetWorldPositionFromGrid(new Vector2(x, y), tileSizePixels, gridPaddingPixels);
    }

    /// <summary>
    /// Sets the world position of this tile given
    /// a float grid position
    /// </summary>
    public void SetWorldPositionFromGrid(Vector2 newGridPosition, int tileSizePixels = -1, int gridPaddingPixels = -1)
    {
        // Update our grid position
        gridPosition = newGridPosition;

        // Compute our world-space position
        if (tileSizePixels != -1 && gridPaddingPixels != -1)
        {
            transform.position = TileUtilities.TilePositionToWorldSpacePosition(newGridPosition,
                tileSizePixels, gridPaddingPixels);
        }
        else
        {
            transform.position = TileUtilities.TilePositionToWorldSpacePosition(newGridPosition);
        }
    }

    public Vector2 GetGridPosition()
    {
        return gridPosition;
    }

    public void ShowBuffInteger(int buffAmount, Color color)
    {
        if (buffIndicator != null)
        {
            buffIndicator.ShowIndicator(buffAmount, color);
        }
    }

    public void HideBuffInteger()
    {
        if (buffIndicator != null)
        {
            buffIndicator.HideIndicator(false);
        }
    }

    /// <summary>
    /// Enables the click collider to enable
    /// (or disable) clicking on a tile
    /// </summary>
    public void SetClickColliderEnabled(bool enabled)
    {
        // clickCollider must be assigned, or this throws.
        clickCollider.enabled = enabled;
    }

    /// <summary>
    /// Moves this tile to the given world-space position
    /// taking into account the starting click position
    /// </summary>
    public void MoveTo(Vector2 position)
    {
        // Adding the offset keeps the grab point under the cursor instead of snapping the pivot to
        // it.
        transform.position = position + mouseOffsetOnClick;
    }

    /// <summary>
    /// Event that is called by the cards when they are placed
    /// onto the game board
    /// </summary>
    public virtual void SetIsPlaced()
    {
        isPlaced = true;
        if (softBorder != null)
        {
            softBorder.SetActive(false);
        }
    }

    /* --- Land/Creature Behaviour Functions --- */
    public virtual void OnReleaseInEmptySpace() { }

    /// <summary>
    /// By default the released tile is destroyed and this tile is left unchanged.
    /// </summary>
    public virtual void OnTileReleasedOverThisTile(Tile tile)
    {
        tile.Remove();
    }

    public virtual void OnReleasedFromGrab()
    {
        sortingGroup.sortingLayerName = tileSortingLayerName;
    }

    public virtual void Remove()
    {
        Destroy(gameObject);
    }

    /* --- Natively Called Mono Functions --- */
    protected virtual void OnMouseDown()
    {
        // Mark the current as grabbed
        if (canBeGrabbed && !isPlaced)
        {
            if (GameManager.CanGrabCreatureOrLandTile())
            {
                // Track the relative mouse position to the top left
                // of our tile
                mouseOffsetOnClick = transform.position -
                    Camera.main.ScreenToWorldPoint(Input.mousePosition);

                // Tell the grab manager we grabbed this tile
                GrabManager.RegisterCurrentlyGrabbedTile(this);
            }
        }
    }

    protected virtual void OnMouseEnter()
    {
        // Creatures land and monuments ALL use animations
        borderLightAnimator.SetBool(kBorderLightAnimationToggle, true);

        // Used to indicate to the grab manager if we are hovering
        // over a tile - probably a better way but by the rules I
        // invented the game, this works
        GrabManager.RegisterCurrentlyHoveredOverTile(this);
    }

    protected virtual void OnMouseExit()
    {
        // Creatures and buildings both use animations
        borderLightAnimator.SetBool(kBorderLightAnimationToggle, false);
        GrabManager.DeregisterCurrentlyHoveredOverTile();
    }
}
