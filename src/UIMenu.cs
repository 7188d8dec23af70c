/*
 * Base menu that stores the AppController passed to Setup and then calls the OnSetup hook.
 */
using UnityEngine;

using TORVEVIK.UnityToolkit.UI;

public class UIMenu : UIMenuBase {
    protected AppController appController;

    public void Setup(AppController controller) {
        appController = controller;
        OnSetup();
    }

    public virtual void OnSetup() { }
}
