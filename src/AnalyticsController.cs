/*
 * Sends a progression start event when a round begins and a complete event carrying the
 * character's score when it ends, by subscribing to the core game's events.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class AnalyticsController : MonoBehaviour
{
    #region Inspector Fields

    [SerializeField] private AppController app;

    #endregion

    #region MonoBehaviour Methods

    private void Start()
    {
        app.coreGame.onGameStarted.AddListener(OnGameStarted);
        app.coreGame.onGameEnded.AddListener(OnGameEnded);
    }

    #endregion

    #region Callback Methods

    private void OnGameStarted()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "game");
    }

    private void OnGameEnded()
    {
        // The score is read at the moment the end event fires.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "game", app.coreGame.Character.scorer.Score);
    }

    #endregion
}
