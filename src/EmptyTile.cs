/*
 * A grid slot that accepts a dropped tile. The dropped tile takes the slot's grid place and world
 * position, is marked placed, and the slot removes itself. Availability drives the slot's click
 * collider and animator. Hover highlighting appears only while something is grabbed and no menu is
 * open.
 */
using UnityEngine;

public class EmptyTile : Tile
{
    public SpriteRenderer spriteRenderer;
    public Animator spriteRendererAnimator;

    private string kAnimatorIsHoveringToggle = "IsHovering";
    private string kAnimatorIsAvailableToggle = "IsAvailable";

    private bool isAvailable;

    public override void OnTileReleasedOverThisTile(Tile tile)
    {
        Vector2 gridPosition = GetGridPosition();

        Grid.ReplaceTile(this, tile);
        tile.SetWorldPositionFromGrid(gridPosition);
        // Runs after the tile is in the grid and positioned, so a Creature's neighbor lookups for
        // reveals and flips see it in place.
        tile.SetIsPlaced();

        Remove();
    }

    public void SetIsAvailable(bool isAvailable)
    {
        this.isAvailable = isAvailable;
        SetClickColliderEnabled(isAvailable);
        spriteRendererAnimator.SetBool(kAnimatorIsAvailableToggle, isAvailable);
    }

    public bool GetIsAvailable()
    {
        return isAvailable;
    }

    protected override void OnMouseEnter()
    {
        if (!GameManager.IsNavigatingMenus())
        {
            if (GrabManager.IsGrabbing())
            {
                spriteRendererAnimator.SetBool(kAnimatorIsHoveringToggle, true);
            }
            base.OnMouseEnter();
        }
    }

    protected override void OnMouseExit()
    {
        // Cleared even while menus are open, so a highlight set earlier does not stay on.
        spriteRendererAnimator.SetBool(kAnimatorIsHoveringToggle, false);
        if (!GameManager.IsNavigatingMenus())
        {
            base.OnMouseExit();
        }
    }
}
