// The host's part of the animator clips that the game's scripts wait on or that show a result;
// Unity would play them from the animator controllers. Not part of the game.
using UnityEngine;

/// <summary>
/// The flip box's open-and-close clip: once the animator is told to open a side, the clip plays for
/// clipLength seconds and its closing event calls PlayedCloseAnimation.
/// </summary>
public class FlipBoxAnimation : MonoBehaviour
{
    public FlipBox flipBox;
    public Animator animator;
    public float clipLength;
    public string openedSide;

    private float timeLeft;

    private void Update()
    {
        foreach (string side in new[] { "White", "Black" })
        {
            if (animator.GetBool("Open" + side))
            {
                animator.ResetTrigger("Open" + side);
                openedSide = side;
                timeLeft = clipLength;
                return;
            }
        }
        if (timeLeft > 0 && (timeLeft -= Time.deltaTime) <= 0)
        {
            flipBox.PlayedCloseAnimation();
        }
    }
}

/// <summary>
/// The creature's flip clips: a flip trigger turns the card over, and the IsWhite parameter then
/// holds the side it shows, as the clip's last frame would.
/// </summary>
public class CreatureAnimation : MonoBehaviour
{
    public Animator animator;

    private void Update()
    {
        if (animator.GetBool("FlipBlackToWhite"))
        {
            animator.ResetTrigger("FlipBlackToWhite");
            animator.SetBool("IsWhite", true);
        }
        if (animator.GetBool("FlipWhiteToBlack"))
        {
            animator.ResetTrigger("FlipWhiteToBlack");
            animator.SetBool("IsWhite", false);
        }
    }
}
