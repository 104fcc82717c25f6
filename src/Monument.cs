/*
 * While the pointer is over a monument, menus are closed and nothing is grabbed, its four grid
 * neighbours show the monument buff amount and colour. Leaving the monument hides them again.
 */
using UnityEngine;

public class Monument : Tile
{
    protected override void OnMouseEnter()
    {
        // While menus are open, the base hover handling (border light and hover registration) is
        // skipped as well.
        if (!GameManager.IsNavigatingMenus())
        {
            if (!GrabManager.IsGrabbing() && Grid.TryGetAdjacentTiles(this, out var adjacentTiles))
            {
                // The null-conditional skips sides with no neighbour, such as the edge of the
                // grid.
                adjacentTiles.northTile?.ShowBuffInteger(
                    GameManager.GetMonumentBuffAmount(), GameManager.GetMonumentBuffColor());
                adjacentTiles.southTile?.ShowBuffInteger(
                    GameManager.GetMonumentBuffAmount(), GameManager.GetMonumentBuffColor());
                adjacentTiles.eastTile?.ShowBuffInteger(
                    GameManager.GetMonumentBuffAmount(), GameManager.GetMonumentBuffColor());
                adjacentTiles.westTile?.ShowBuffInteger(
                    GameManager.GetMonumentBuffAmount(), GameManager.GetMonumentBuffColor());
            }

            base.OnMouseEnter();
        }
    }

    protected override void OnMouseExit()
    {
        if (!GameManager.IsNavigatingMenus())
        {
            if (!GrabManager.IsGrabbing() && Grid.TryGetAdjacentTiles(this, out var adjacentTiles))
            {
                adjacentTiles.northTile?.HideBuffInteger();
                adjacentTiles.southTile?.HideBuffInteger();
                adjacentTiles.eastTile?.HideBuffInteger();
                adjacentTiles.westTile?.HideBuffInteger();
            }

            base.OnMouseExit();
        }
    }
}
