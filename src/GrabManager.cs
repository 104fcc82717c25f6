/*
 * Tracks one dragged tile and the tile under the cursor, moving the dragged tile to the mouse each
 * frame and resolving the drop when the left button is released. Tiles call the static register
 * methods to fill the singleton's two slots; OnReleaseGrab notifies the tiles, then clears both
 * slots. Each static method goes through IsInstanced, which logs and skips the action when no
 * instance exists.
 */
using UnityEngine;

public class GrabManager : MonoBehaviour
{
    public static GrabManager instance;

    private Tile currentlyGrabbedTile;
    private Tile currentlyHoveredOverTile;

    /// <summary>
    /// True only while OnReleaseGrab runs, so IsGrabbing() returns false to tile callbacks during
    /// release while currentlyGrabbedTile is still set.
    /// </summary>
    private bool isReleasingGrab;

#region Monobehaviour

    private void Awake()
    {
        // The first instance wins; later ones only log an error.
        if(instance == null)
            instance = this;
        else
            Debug.LogError("More than one GrabManager in the scene");
    }

    public void LateUpdate()
    {
        if (Input.GetMouseButton(0) && IsGrabbing())
        {
            // Runs in LateUpdate, after the frame's Update calls. MoveTo takes a Vector2, so z is
            // discarded.
            currentlyGrabbedTile.MoveTo(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }

        if (Input.GetMouseButtonUp(0) && IsGrabbing())
        {
            OnReleaseGrab();
        }
    }

#endregion

    private void OnReleaseGrab()
    {
        isReleasingGrab = true;
        currentlyGrabbedTile.OnReleasedFromGrab();

        // No hovered tile means the drop landed on empty space; otherwise the hovered tile
        // receives the grabbed one.
        if (currentlyHoveredOverTile == null)
        { 
            currentlyGrabbedTile.OnReleaseInEmptySpace();
        }
        else
        {
            currentlyHoveredOverTile.OnTileReleasedOverThisTile(currentlyGrabbedTile);
        }

        DeregisterCurrentlyGrabbedTile();
        DeregisterCurrentlyHoveredOverTile();

        isReleasingGrab = false;
    }

#region Active Queries

    /// <summary>
    /// Ignores isReleasingGrab, and passing null returns true when nothing is grabbed.
    /// </summary>
    public static bool IsGrabbing(Tile tile) => IsInstanced() && instance.currentlyGrabbedTile == tile;
    public static bool IsGrabbing() => IsInstanced() && instance.currentlyGrabbedTile != null && !instance.isReleasingGrab;

#endregion

#region Register/Deregister

    public static void RegisterCurrentlyGrabbedTile(Tile tile)
    {
        if (IsInstanced())
        {
            // A second grab is refused, so the earlier tile stays registered.
            if (instance.currentlyGrabbedTile != null)
            {
                Debug.LogError("Trying to grab a tile while already grabbing");
                return;
            }

            instance.currentlyGrabbedTile = tile;
            
            //Change scale and sorting of currentlyGrabbedTile
            instance.currentlyGrabbedTile.transform.localScale = Vector3.one;
            instance.currentlyGrabbedTile.sortingGroup.sortingLayerName = instance.currentlyGrabbedTile.grabbingSortingLayerName;

            //Disable click collider
            instance.currentlyGrabbedTile.SetClickColliderEnabled(false);
        }
    }

    public static void DeregisterCurrentlyGrabbedTile()
    {
        if (IsInstanced())
        {
            // Needs a grabbed tile, since currentlyGrabbedTile is dereferenced without a null
            // check.
            instance.currentlyGrabbedTile.SetClickColliderEnabled(true);
            instance.currentlyGrabbedTile = null;
        }
    }

    public static void RegisterCurrentlyHoveredOverTile(Tile tile)
    {
        if (IsInstanced())
        {
            instance.currentlyHoveredOverTile = tile;
        }
    }

    public static void DeregisterCurrentlyHoveredOverTile()
    {
        if (IsInstanced())
        {
            instance.currentlyHoveredOverTile = null;
        }
    }

    private static bool IsInstanced()
    {
        if (instance == null)
        {
            Debug.LogError("Unable to perform GrabManager action, instance null");
        }

        return instance != null;
    }
#endregion
}
