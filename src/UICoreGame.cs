/*
 * In-game HUD menu. On show it clears leftover popups, resets the score counter and subscribes to
 * the scorer's bonus event and the game-end event. Each frame it points the counter at the
 * scorer's live score. Each bonus spawns a pooled "+score" popup near the scoring object, mirrored
 * when that object is left of world x = 0, and game end hides the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TORVEVIK.UnityToolkit;

public class UICoreGame : UIMenu {
    // ref
    [SerializeField] private TORVEVIK.UnityToolkit.UI.UIIncrementableCounter score;
    [SerializeField] private RectTransform spawnContainer;
    [SerializeField] private RectTransform poppingScorePrefab;
    [SerializeField] private RectTransform poppingPerfectPrefab;
    [SerializeField] private RectTransform poppingNewZonePrefab;
    [SerializeField] private Vector2 perfectDelta;
    [SerializeField] private float perfectRotation;

    /// <summary>
    /// Runs every frame, so the counter's target keeps following the scorer's current score after
    /// Init sets it to 0 in Show.
    /// </summary>
    public void Update() {
        score.SetTargetValue(appController.coreGame.Character.scorer.Score);
    }

    public void Restart() {
        appController.RestartCurrent();
    }

    public override void Show() {
        base.Show();

        // Returns popups from the previous run to their pools, and the loop then releases every
        // direct child of the container too.
        TORVEVIK.UnityToolkit.Pooling.PoolsManager.ReleaseAllPooledChildren(spawnContainer);
        foreach (Transform t in spawnContainer) {
            TORVEVIK.UnityToolkit.Pooling.PoolsManager.ReleaseObject(t.gameObject);
        }

        // Removing before adding keeps a single subscription, because Show runs again on every
        // game start.
        appController.coreGame.Character.scorer.onBonusScore.RemoveListener(OnBonus);
        appController.coreGame.Character.scorer.onBonusScore.AddListener(OnBonus);
        appController.coreGame.onGameEnded.RemoveListener(OnEnd);
        appController.coreGame.onGameEnded.AddListener(OnEnd);

        score.Init(0);
    }

    private void OnEnd() {
        Hide();
    }

    public void Pause() {
        appController.coreGame.pauseController.Pause();
    }

    private void OnBonus(int score, bool perfect, bool newZone, Transform scorer) {
        // newZone takes priority over perfect. For example, newZone false and perfect true picks
        // the perfect prefab, and both false picks the plain score prefab.
        RectTransform prefab = newZone ? poppingNewZonePrefab : perfect ? poppingPerfectPrefab : poppingScorePrefab;
        RectTransform popping = TORVEVIK.UnityToolkit.Pooling.PoolsManager.InstantiatePrefab(prefab, spawnContainer);
        popping.gameObject.SetActive(true);
        popping.GetComponent<TextWrapper>().text = "+" + score.ToString();

        AlignToScorer(popping, scorer);
    }

    /// <summary>
    /// Does nothing unless the popup carries UIAlignToWorldPosition. That component then keeps the
    /// popup over the shifted world point every frame.
    /// </summary>
    private void AlignToScorer(RectTransform transform, Transform scorer) {
        TORVEVIK.UnityToolkit.UIAlignToWorldPosition align = transform.GetComponent<TORVEVIK.UnityToolkit.UIAlignToWorldPosition>();
        if (align != null) {
            Vector3 perfectDelta = this.perfectDelta;
            float rotation = this.perfectRotation;
            // Scorers left of world x = 0 mirror the offset and the tilt. A delta of (1, 2) with
            // rotation 15 becomes (-1, 2, 0) and -15.
            if(scorer.transform.position.x < 0) {
                perfectDelta.x *= -1;
                rotation *= -1;
            }

            align.targetPosition = scorer.transform.position + perfectDelta;
            transform.localRotation = Quaternion.Euler(0, 0, rotation);
        }
    }
}
