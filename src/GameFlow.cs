using UnityEngine;

/// <summary>
/// Asks GameManager's one-shot queries every frame and runs the step that each one allows.
/// </summary>
public class GameFlow : MonoBehaviour
{
    public GameManager gameManager;

    void Update()
    {
        if (gameManager.IsReadyForNewGame())
        {
            gameManager.PlayIntro();
        }

        if (gameManager.CanStartGame())
        {
            gameManager.HideMainMenu();
            gameManager.IlluminateScene();
        }

        if (gameManager.CanFlipBox())
        {
            gameManager.FlipCoin();
        }

        if (gameManager.IsCoinFlipDecided())
        {
            gameManager.DrawHands();
        }
    }
}
