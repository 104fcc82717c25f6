/*
 * On click, fires the animator's Click trigger and then invokes the onClickPlay listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayButton : MonoBehaviour
{
    public UnityEvent onClickPlay;
    public Animator animator;

    private string animationKey = "Click";

    private void OnMouseDown()
    {
        animator.SetTrigger(animationKey);
        onClickPlay?.Invoke();
    }
}
