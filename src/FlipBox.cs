/*
 * Picks at random which side plays first. Flip moves the box to the world origin, then
 * DecideWinner fires the animator's open trigger for Black or White and stores the result.
 * PlayedCloseAnimation moves the box back and reports that result to GameManager.
 */
using UnityEngine;
using DG.Tweening;

public class FlipBox : MonoBehaviour
{
    public Animator flipBoxAnimator;
    public float tweenTime;
    public Ease tweenIn;
    public Ease tweenOut;
    public Vector3 hiddenPosition;

    private string kOpenWhite = "OpenWhite";
    private string kOpenBlack = "OpenBlack";

    private Creature.CreatureSide lastFlip;

    public void Flip()
    {
        GameManager.SetIsWaitingForFlip(true);
        transform.DOMove(Vector2.zero, tweenTime).SetEase(tweenIn).OnComplete(DecideWinner);
    }

    public void DecideWinner()
    {
        Creature.CreatureSide winningSide = Creature.CreatureSide.Black;
        // Int Range excludes its maximum, so only 0 or 1 comes back and each branch has an even
        // chance.
        int randomNumber = UnityEngine.Random.Range(0, 2);
        if (randomNumber == 0)
        {
            winningSide = Creature.CreatureSide.Black;
            flipBoxAnimator.SetTrigger(kOpenBlack);
        }
        else if (randomNumber == 1)
        {
            winningSide = Creature.CreatureSide.White;
            flipBoxAnimator.SetTrigger(kOpenWhite);
        }
        lastFlip = winningSide;
    }

    public void PlayedCloseAnimation()
    {
        // The winner is reported only after the box is back, so GetIsWaitingForFlip stays true
        // through the close and the return.
        transform.DOMove(hiddenPosition, tweenTime).SetEase(tweenOut).OnComplete(() =>
        {
            GameManager.SetPlayerOne(lastFlip);
            GameManager.SetIsWaitingForFlip(false);
        });
    }
}
