/*
 * Sets the frame rate, keeps the best score in saved data when a round ends, and sequences the
 * quit and restart calls on the core game.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AppController : MonoBehaviour
{
    #region Fields

    public CoreGameController coreGame;
    public SavedDataController savedDataController;

    #region Event

    public UnityEvent onGameExited;

    #endregion



    #endregion

    #region MonoBehavior Methods


    public void Awake()
    {
        // Fix frame rate
        Application.targetFrameRate = 60;

        // Scorer update
        coreGame.onGameEnded.AddListener(OnGameEnded);
    }

    #endregion


    #region Public Methods

    public void Quit()
    {
        coreGame.Quit();
        // Quit runs before the reset, and listeners of onGameExited are notified only after both
        // have run.
        coreGame.Reset(true);
        onGameExited.Invoke();
    }
    public void RestartCurrent()
    {
        coreGame.Reset(true);
        coreGame.Go();
    }

    #endregion

    #region Callback Methods

    private void OnGameEnded()
    {
        int bestScore = savedDataController.SavedData.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT);
        int currentScore = coreGame.Character.scorer.Score;
        // Only a strictly higher score is written and saved; for example, a best of 40 and a score
        // of 52 stores 52, while a tie writes nothing.
        if (currentScore > bestScore)
        {
            savedDataController.SavedData.inventory.SetCount(SavedDataTUType.BEST_SCORE_DEFAULT, currentScore);
            savedDataController.SaveData();
        }
    }

    #endregion
}
