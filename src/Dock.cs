/*
 * Slides a lid along its local x axis between the x positions of two marker transforms, using its
 * own ease each way. It starts hidden without animation.
 */
using DG.Tweening;
using UnityEngine;

public class Dock : MonoBehaviour
{
    public Transform lidTransform;
    public Transform lidHiddenPosition;
    public Transform lidShownPosition;
    public float lidShowHideTime;

    public Ease lidShowEase;
    public Ease lidHideEase;

    private bool isShowing;

    private void Start()
    {
        HideDock(true);
    }

    public void ShowDock()
    {
        isShowing = true;
        // Only x is tweened, so the lid's y and z stay as they are.
        lidTransform.DOLocalMoveX(lidShownPosition.localPosition.x, lidShowHideTime)
                    .SetEase(lidShowEase);
    }

    public void HideDock(bool immediately = false)
    {
        isShowing = false;
        if (immediately)
        {
            // Snaps x directly, keeping y and z, with no tween.
            lidTransform.localPosition = new Vector3(lidHiddenPosition.localPosition.x, lidTransform.localPosition.y, lidTransform.localPosition.z);
        }
        else
        {
            lidTransform.DOLocalMoveX(lidHiddenPosition.localPosition.x, lidShowHideTime)
                        .SetEase(lidHideEase);
        }
    }
}
