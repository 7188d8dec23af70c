/*
 * Main menu that, when shown, resets the core game and displays the stored best score and the
 * version name. Starting the game launches it, reports the interaction and hides the menu.
 */
using UnityEngine;
using TORVEVIK.UnityToolkit;

[System.Serializable]
public enum SavedDataTUCategory {
    CURRENCY,
    SKIN,
    BG,
    NO_AD,

    /// <summary>
    /// The explicit 10 sets the best-score entry apart from the other members, which run 0 to 3.
    /// </summary>
    BEST_SCORE_DEFAULT = 10
}

public class UIMainMenu : UIMenu {

    // ref
    [SerializeField] private TextWrapper score;
    [SerializeField] private TextWrapper version;

    public override void Show() {
        base.Show();
        appController.coreGame.Reset(true);
        UpdateBestScore();
        version.text = TORVEVIK.UnityToolkit.VersionUtils.GetVersionData().GetVersionLongName();
    }

    public void StartGame() {
        appController.coreGame.Go();
        OnInteraction("hide");
        Hide();
    }

    private void UpdateBestScore() {
        score.text = appController.savedDataController.SavedData.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT).ToString();
    }
}
