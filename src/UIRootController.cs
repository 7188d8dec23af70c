/*
 * Top-level UI coordinator. In Awake it hands the AppController to every child menu, including
 * inactive ones, and subscribes to app and core-game events. Game start shows the HUD and hides
 * other menus, game end shows game over, pause and resume toggle the pause menu, and exiting
 * returns to the main menu, which is also shown on Start.
 */
using UnityEngine;

public class UIRootController : MonoBehaviour {

    [SerializeField] private AppController appController;
    public UIMainMenu mainMenu;
    public UICoreGame coreGame;
    public UIGameOver gameOver;
    public UIPause pause;


    /// <summary>
    /// Menus get their controller before the subscriptions below, so no handler reaches a menu that
    /// has not been set up.
    /// </summary>
    private void Awake() {
        InitSubMenus();

        // Listeners
        appController.onGameExited.AddListener(OnGameExited);

        appController.coreGame.onGameStarted.AddListener(OnCoreGameStarted);
        appController.coreGame.onGameEnded.AddListener(OnCoreGameEnded);
        appController.coreGame.pauseController.onGamePaused.AddListener(OnCoreGamePaused);
        appController.coreGame.pauseController.onGameResumed.AddListener(OnCoreGameResumed);
    }

    private void Start() {
        if (mainMenu != null) {
            mainMenu.Show();
        }
    }

    private void OnCoreGameResumed() {
        if (pause != null) {
            pause.Hide();
        }
    }

    private void OnCoreGamePaused() {
        if (pause != null) {
            pause.Show();
        }
    }

    private void InitSubMenus() {
        // Setup ui menus
        UIMenu[] menus = GetComponentsInChildren<UIMenu>(true);
        foreach (UIMenu menu in menus) {
            menu.Setup(appController);
        }
    }

    public void OnGameExited() {
        if (mainMenu != null) {
            mainMenu.Show();
        }

        // Relies on a UIMenusController component on this same object.
        GetComponent<TORVEVIK.UnityToolkit.UI.UIMenusController>().HideAllExcept(mainMenu);
    }

    public void OnCoreGameStarted() {
        if (coreGame != null) {
            coreGame.Show();
        }

        GetComponent<TORVEVIK.UnityToolkit.UI.UIMenusController>().HideAllExcept(coreGame);
    }

    /// <summary>
    /// Game end does not hide other menus here; UICoreGame hides itself on the same event.
    /// </summary>
    public void OnCoreGameEnded() {
        if (gameOver != null) {
            gameOver.Show();
        }
    }
}
