/*
 * Keeps an object pinned to one edge of the main camera's view and scaled with zoom so it keeps a
 * steady on-screen size. Each LateUpdate sets the scale first, then centers the object along the
 * chosen edge with its sprite's near side flush to that edge.
 */
using UnityEngine;

/// <summary>
/// Runs after scripts at the default order 0, such as the camera controller, so it follows the
/// camera's final position for the frame.
/// </summary>
[DefaultExecutionOrder(1)]
public class DockToScreenBounds : MonoBehaviour
{
    public CameraData cameraData;
    public Transform dockingTransform;
    public SpriteRenderer dockingSprite;

    public DockAnchor dockAnchor;

    private void LateUpdate()
    {
        Dock();
    }

    public void Dock()
    {
        // Scale is 1 at maxCameraSize and shrinks in proportion when zoomed in, so size 5 with max
        // 10 gives 0.5. It is set before docking so the extent math below uses the new scale.
        SetScale(Camera.main.orthographicSize / cameraData.maxCameraSize);
        switch (dockAnchor)
        {
            case DockAnchor.Top:
                DockTop();
                break;
            case DockAnchor.Bottom:
                DockBottom();
                break;
            case DockAnchor.Left:
                DockLeft();
                break;
            case DockAnchor.Right:
                DockRight();
                break;
        }
    }

    private void DockTop()
    {
        // World height is the sprite bounds times both scales. Offsetting the center by half of it
        // keeps the sprite's top flush with the view's top.
        float height = dockingSprite.sprite.bounds.size.y * dockingSprite.transform.localScale.y * dockingTransform.localScale.y;

        float top = Camera.main.transform.position.y + Camera.main.orthographicSize;
        SetPosition(new Vector3(Camera.main.transform.position.x, top - (height / 2), transform.position.z));
    }

    private void DockBottom()
    {
        float height = dockingSprite.sprite.bounds.size.y * dockingSprite.transform.localScale.y * dockingTransform.localScale.y;

        float bottom = Camera.main.transform.position.y - Camera.main.orthographicSize;
        SetPosition(new Vector3(Camera.main.transform.position.x, bottom + (height / 2), transform.position.z));
    }

    private void DockLeft()
    {
        float width = dockingSprite.sprite.bounds.size.x * dockingSprite.transform.localScale.x * dockingTransform.localScale.x;
        // The view's horizontal half-extent is orthographicSize times aspect.
        float left = Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect;

        SetPosition(new Vector3(left + (width / 2),
                                        Camera.main.transform.position.y,
                                        transform.position.z));
    }

    private void DockRight()
    {
        float width = dockingSprite.sprite.bounds.size.x * dockingSprite.transform.localScale.x * dockingTransform.localScale.x;
        float right = Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect;

        SetPosition(new Vector3(right - (width / 2),
                                        Camera.main.transform.position.y,
                                        transform.position.z));
    }

    private void SetPosition(Vector3 newPosition)
    {
        // Writes only when the value changed, so an unchanged transform is not touched.
        if (dockingTransform.position != newPosition)
        {
            dockingTransform.position = newPosition;
        }
    }

    private void SetScale(float newScale)
    {
        if (newScale != dockingTransform.localScale.x)
        {
            dockingTransform.localScale = new Vector3(newScale, newScale, dockingTransform.localScale.z);
        }
    }

    public enum DockAnchor
    {
        Top, Bottom, Left, Right
    }
}
