/*
 * Pans the view when the left mouse button is dragged and zooms it with the scroll wheel, keeping
 * the visible area inside a rectangle fixed in Awake. Input is read only while no camera tween or
 * intro runs and nothing is grabbed. Zoom eases toward a target size, and every pan or size change
 * is followed by CorrectBounds.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public CameraData cameraData;
    public Transform cameraTransform;

    public float scrollLerpSpeed;
    public float scrollSpeed;

    /// <summary>
    /// The bounds match the view at maxCameraSize around the starting camera position. With the
    /// camera at (0,0), max size 10 and aspect 1.6, they are top 10, bottom -10, right 16 and left
    /// -16.
    /// </summary>
    private float boundsTop;
    private float boundsBottom;
    private float boundsRight;
    private float boundsLeft;

    private Vector2 positionLastFrame;
    private float targetOrthographicSize;

    private void Awake()
    {
        targetOrthographicSize = Camera.main.orthographicSize;

        boundsTop = Camera.main.transform.position.y + cameraData.maxCameraSize;
        boundsBottom = Camera.main.transform.position.y - cameraData.maxCameraSize;

        boundsRight = Camera.main.transform.position.x + cameraData.maxCameraSize * Camera.main.aspect;
        boundsLeft = Camera.main.transform.position.x - cameraData.maxCameraSize * Camera.main.aspect;
    }

    private void LateUpdate()
    {
        if (!GameManager.IsTweeningCamera() && !GameManager.IsPlayingIntro())
        {
            if (!GrabManager.IsGrabbing())
            {
                if (Input.GetMouseButton(0))
                {
                    Vector2 currentPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // This is the old world point under the cursor minus the new one. Moving the
                    // camera by it keeps the dragged world point under the cursor.
                    Vector2 changeSinceLastFrame = positionLastFrame - currentPosition;

                    cameraTransform.Translate(changeSinceLastFrame);

                    CorrectBounds();
                }
                // Sampled after the move, and also while the button is up, so the next frame
                // measures only new cursor motion and a fresh drag starts without a jump.
                positionLastFrame = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                if (Input.mouseScrollDelta.y != 0)
                {
                    if (Mathf.Sign(Input.mouseScrollDelta.y)
                        != Mathf.Sign(targetOrthographicSize))
                    {
                        targetOrthographicSize = Camera.main.orthographicSize;
                    }

                    // Scrolling up lowers the size (zooms in). For example, target 8 with scroll 1
                    // and scrollSpeed 2 gives 6, which is then clamped to the data range.
                    targetOrthographicSize = Mathf.Clamp(
                        targetOrthographicSize - Input.mouseScrollDelta.y * scrollSpeed,
                        cameraData.minCameraSize,
                        cameraData.maxCameraSize
                    );
                }
            }

            LerpToOrthographicSize();
        }
        else
        {
            // Follows whatever size the tween or intro sets, so when control returns there is no
            // pull back to an old target.
            targetOrthographicSize = Camera.main.orthographicSize;
        }
    }

    private void LerpToOrthographicSize()
    {
        if (Camera.main.orthographicSize != targetOrthographicSize)
        {
            // Each frame covers a scrollLerpSpeed * deltaTime fraction of the remaining gap; speed
            // 5 with a 0.02 s frame closes 10 percent.
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize,
                            targetOrthographicSize,
                            scrollLerpSpeed * Time.deltaTime);
            // Zooming out widens the view, which can push an edge past the bounds.
            CorrectBounds();
        }
    }

    private void CorrectBounds()
    {
        Vector2 positionChange = Vector2.zero;

        float newTop = Camera.main.transform.position.y + Camera.main.orthographicSize;
        float newBottom = Camera.main.transform.position.y - Camera.main.orthographicSize;
        float newRight = Camera.main.transform.position.x + (Camera.main.orthographicSize * Camera.main.aspect);
        float newLeft = Camera.main.transform.position.x - (Camera.main.orthographicSize * Camera.main.aspect);

        // Overshoot is found per axis and the camera is moved back by it. For example, view top 11
        // against bound 10 gives a change of +1 and a move of -1 in y.
        if (newTop > boundsTop)
        {
            positionChange += new Vector2(0, newTop - boundsTop);
        }
        else if (newBottom < boundsBottom)
        {
            positionChange += new Vector2(0, newBottom - boundsBottom);
        }

        if (newRight > boundsRight)
        {
            positionChange += new Vector2(newRight - boundsRight, 0);
        }
        else if (newLeft < boundsLeft)
        {
            positionChange += new Vector2(newLeft - boundsLeft, 0);
        }

        if (positionChange != Vector2.zero)
        {
            cameraTransform.Translate(-positionChange);
        }
    }
}
