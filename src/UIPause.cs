/*
 * Pause menu. Showing it displays the pause panel and hides the resume countdown. When the pause
 * controller starts resuming, the panel is hidden and the countdown is shown and updated every
 * frame. Its buttons forward to resume, restart and quit.
 */
using UnityEngine;

public class UIPause : UIMenu {
    [SerializeField] private GameObject pausePanel;
    [SerializeField] private TORVEVIK.UnityToolkit.UI.UIIncrementableCounter resumingCounter;

    public void Start() {
        appController.coreGame.pauseController.onGameResuming.AddListener(OnResuming);
    }

    private void OnResuming() {
        pausePanel.SetActive(false);
        // The countdown is optional; every use of it checks for null first.
        if (resumingCounter != null) {
            resumingCounter.gameObject.SetActive(true);
        }
    }

    public override void Show() {
        base.Show();

        pausePanel.SetActive(true);
        if (resumingCounter != null) {
            resumingCounter.gameObject.SetActive(false);
        }
    }

    public void Resume() {
        appController.coreGame.pauseController.Resume();
    }

    public void Restart() {
        appController.RestartCurrent();
    }

    public void Quit() {
        appController.Quit();
    }

    void Update() {
        if (resumingCounter != null && appController.coreGame.pauseController.Resuming) {
            // The remaining time is truncated and then incremented, so 2.3 shows 3 and 0.4 shows
            // 1; the countdown never reads 0 while resuming.
            resumingCounter.SetTargetValue((int)appController.coreGame.pauseController.ResumingRemainingTime + 1);
        }
    }
}
