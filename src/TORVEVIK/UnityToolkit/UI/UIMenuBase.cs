/*
 * Base for menus that show and hide with optional Animator triggers named "Show" and "Hide". Show
 * activates the object, fires onShow and registers with the menu controller. Hide does the
 * reverse, either leaving deactivation to the animation or deactivating at once. SetMenuController
 * must run before Show or Hide, since both call the controller without a null check.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TORVEVIK.UnityToolkit.UI
{
    public class UIMenuBase : MonoBehaviour
    {
        // Show, Hide animation has bool named "Show", "Hide"

        [SerializeField]
        protected Animator animator;
        // Enabled when the panel is shown, disabled when the close transition is over
        // if null, the gameobject itself is disabled
        [SerializeField]
        protected GameObject toEnableOnShow;

        // Should the back button action cause the ui to hide
        [SerializeField]
        protected bool hideOnBack;

        /// <summary>
        /// Listeners receive the menu's GameObject name.
        /// </summary>
        [System.Serializable]
        public class UIMenuEvent : UnityEvent<string> {}
        /// <summary>
        /// Listeners receive the menu name and an interaction id.
        /// </summary>
        [System.Serializable]
        public class UIMenuInteractionEvent : UnityEvent<string, string> {}

        /// <summary>
        /// Not serialized, so listeners can only be added from code; each instance starts with an
        /// empty event.
        /// </summary>
        [System.NonSerialized]
        public UIMenuEvent onShow = new UIMenuEvent();
        [System.NonSerialized]
        public UIMenuEvent onHide = new UIMenuEvent();

        [System.NonSerialized]
        public UIMenuInteractionEvent onInteraction = new UIMenuInteractionEvent();

        protected UIMenusController menuController;

        private void Awake()
        {
        }

        internal void SetMenuController(UIMenusController menuController)
        {
            this.menuController = menuController;
        }

        public virtual void Show()
        {
            // The object is activated first, so an animator on this same object is active when the
            // trigger is looked up.
            gameObject.SetActive(true);

            if (toEnableOnShow)
            {
                toEnableOnShow.SetActive(true);
            }

            // Clears a pending Hide so that a quick Hide then Show does not play both.
            ResetTrigger("Hide");
            var showAnim = GetAnimParameter("Show");
            if (showAnim != null)
            {
                animator.SetTrigger(showAnim.Value);
            }

            onShow.Invoke(name);
            menuController.PushPopup(this);
        }

        public virtual void Hide()
        {
            onHide.Invoke(name);
            menuController.PopPopup(this);

            ResetTrigger("Show");
            var hideAnim = GetAnimParameter("Hide");
            if (hideAnim != null)
            {
                animator.SetTrigger(hideAnim.Value);
            }
            else
            {
                // With no "Hide" trigger available, the menu disappears immediately.
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Deactivates without animation, events or controller calls.
        /// </summary>
        public void DisableNow()
        {
            gameObject.SetActive(false);
        }

        protected void ResetTrigger(string id)
        {
            var resetCandidate = GetAnimParameter(id);
            if (resetCandidate != null)
            {
                animator.ResetTrigger(resetCandidate.Value);
            }
        }

        /// <summary>
        /// Linear search of the animator's parameters by name, returning its hash. It gives null
        /// when there is no animator, when the animator's own object is inactive, or when no
        /// parameter has that name, so menus without animations still work.
        /// </summary>
        protected int? GetAnimParameter(string name)
        {
            if (animator && animator.gameObject.activeSelf)
            {
                foreach (var parameter in animator.parameters)
                {
                    if (parameter.name == name)
                    {
                        return parameter.nameHash;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Lets subclasses report a named interaction, tagged with this menu's name.
        /// </summary>
        protected void OnInteraction(string interactionId)
        {
            onInteraction.Invoke(name, interactionId);
        }

        /// <summary>
        /// Returns true when the back action was consumed by hiding this menu.
        /// </summary>
        public virtual bool OnBack()
        {
            if(hideOnBack) {
                Hide();
                return true;
            }
            return false;
        }
    }
}
