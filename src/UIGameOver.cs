/*
 * Game-over screen. When shown, it sets the final score, shows the best badge against the stored
 * record, and sets the elapsed-time counter; Quit reports the interaction before leaving.
 */
using UnityEngine;

public class UIGameOver : UIMenu {
    // ref
    [SerializeField] private TORVEVIK.UnityToolkit.UI.UIIncrementableCounter scoreCounter;
    [SerializeField] private TORVEVIK.UnityToolkit.UI.UIIncrementableCounter timeCounter;
    [SerializeField] private GameObject best;

    public override void Show() {
        base.Show();
        int score = appController.coreGame.Character.scorer.Score;
        scoreCounter.SetTargetValue(score);

        int bestScoreRecord = appController.savedDataController.SavedData.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT);
        // Uses >=, so tying the stored best also shows the badge, and so does a record of 0.
        best.SetActive(score >= bestScoreRecord);

        timeCounter.Init((int)appController.coreGame.GameTime);
    }

    public void Quit() {
        OnInteraction("Quit");
        appController.Quit();
    }
}
