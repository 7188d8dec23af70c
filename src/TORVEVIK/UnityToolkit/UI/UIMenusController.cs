/*
 * Finds every UIMenuBase beneath this object once at Awake, links each back to this controller,
 * and leaves only the default menu visible. Popups register themselves in a stack. When the Escape
 * key is released, the newest popup gets the first chance to handle it through OnBack, and the
 * walk stops at the first one that accepts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TORVEVIK.UnityToolkit.UI {
    public class UIMenusController : MonoBehaviour {
        public UIMenuBase defaultMenu;

        public UIMenuBase[] AllSubMenus { get; private set; }

        private List<UIMenuBase> popupStack = new List<UIMenuBase>();

        void Awake() {
            InitSubMenus();

            // The default menu is shown before the others are hidden, so it stays visible even
            // though it is also in AllSubMenus.
            if (defaultMenu != null) {
                defaultMenu.Show();
                HideAllExcept(defaultMenu);
            } else {
                HideAll();
            }
        }

        void InitSubMenus() {
            // Passing true includes inactive children, so menus that start disabled are still
            // registered and can be shown later.
            AllSubMenus = GetComponentsInChildren<UIMenuBase>(true);
            foreach (UIMenuBase subMenu in AllSubMenus) {
                InitSubMenu(subMenu);
            }
        }

        protected virtual void InitSubMenu(UIMenuBase menu) {
            menu.SetMenuController(this);
        }

        public void HideAll() {
            foreach (UIMenuBase subMenu in AllSubMenus) {
                subMenu.Hide();
            }
        }

        public void HideAllExcept(UIMenuBase except) {
            foreach (UIMenuBase subMenu in AllSubMenus) {
                if (subMenu != except) {
                    subMenu.Hide();
                }
            }
        }

        public void ShowDebug(bool state)
        {
        }

        public void PushPopup(UIMenuBase popup) {
            // There is no duplicate check: pushing the same popup twice gives it two entries, and
            // PopPopup removes both.
            popupStack.Add(popup);
        }

        public void PopPopup(UIMenuBase popup) {
            popupStack.RemoveAll((p) => p == popup);
        }

        public void Update() {

            if (Input.GetKeyUp(KeyCode.Escape)) {
                // Duplicate the list to avoid modification while updating
                List<UIMenuBase> popupStackCopy = new List<UIMenuBase>(popupStack);

                // Go in revers order to give tall to last opened popup first
                for (int i = popupStackCopy.Count - 1; i >= 0; i--) {
                    UIMenuBase popup = popupStackCopy[i];
                    // OnBack returning true consumes the key; false lets the next older popup try.
                    // If no popup accepts, nothing else happens.
                    if (popup.OnBack()) {
                        break;
                    }
                }
            }
        }
    }
}
