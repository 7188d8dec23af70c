/*
 * Hides a debug interface until the toggle button is tapped enough times in quick succession, or
 * until it is tapped once in the editor. An optional password panel guards the locked panel.
 * Everything starts hidden in Awake. Each toggle click either closes the interface or advances the
 * tap counter. SetEnabled is the single place that decides which panels show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TORVEVIK.UnityToolkit.UI
{
    public class UIDebugToggle : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Toggle button. Made invisible (alpha = 0) if debug is hidden, but should staty active)")]
        private CanvasGroup debugToggle;
        [Space]
        [SerializeField]
        [Tooltip("Non locked behing password panel")]
        private GameObject nonLockedPanel;
        [Space]
        [SerializeField]
        [Tooltip("Locked behing password panel")]
        private GameObject lockedPanel;
        [Space]
        [SerializeField]
        [Tooltip("Should the debug ui be locked in editor")]
        private bool lockInEditor;

        [Space]
        [SerializeField]
        [Tooltip("Password panel (shown when password needed")]
        private GameObject passwordPanel;

        [SerializeField]
        [Tooltip("Should a password be asked to unlock the locked panel ?")]
        private bool passwordLocked;

        [SerializeField]
        private InputField passInput;
        [SerializeField]
        private Button passSumbitButton;

        /// <summary>
        /// Number of quick taps needed to open.
        /// </summary>
        [SerializeField]
        private int tryOpenTapCount = 4;
        /// <summary>
        /// Maximum gap in seconds between taps before the count starts over.
        /// </summary>
        [SerializeField]
        private float maxTryOpenDt = .25f;
        [SerializeField]
        private string password = "pass";

        // Actual last try time
        private float lastTryOpenTime = 0f;
        private int tryOpenCount = 0;

        private bool isVisible;

        public void Awake()
        {
            SetEnabled(false);

            // debugToggle must be assigned; only its Button, if any, is wired to open and close.
            Button button = debugToggle.GetComponent<Button>();
            if (button)
            {
                button.onClick.AddListener(ToggleClicked);
            }
            if (passSumbitButton)
            {
                passSumbitButton.onClick.AddListener(SubmitPassword);
            }
        }

        private void SetEnabled(bool enabled)
        {
            // While passwordLocked is set, the password panel stands in for the locked panel. The
            // non-locked panel follows the enabled state alone.
            lockedPanel.SetActive(enabled && !passwordLocked);
            passwordPanel.SetActive(enabled && passwordLocked);
            nonLockedPanel.SetActive(enabled);

            // The toggle stays active at alpha 0 so it can still receive the taps that open it.
            debugToggle.alpha = enabled ? 1f : 0f;

            isVisible = enabled;
        }

        public void ToggleClicked()
        {
            if (isVisible)
            {
                SetEnabled(false);
            }
            else
            {
                if (Application.isEditor && !lockInEditor)
                {
                    // In the editor without lockInEditor, one tap opens everything and clears the
                    // password lock for this component's lifetime.
                    passwordLocked = false;
                    SetEnabled(true);
                }
                else
                {
                    // Unscaled time keeps counting while Time.timeScale is 0. With 4 taps and a
                    // 0.25 s gap, taps at 0, 0.2, 0.4 and 0.6 open on the fourth. A 0.3 s pause
                    // resets the count, so the next tap counts as 1.
                    var dt = Time.unscaledTime - lastTryOpenTime;
                    if (dt > maxTryOpenDt)
                    {
                        tryOpenCount = 0;
                    }

                    tryOpenCount++;
                    if (tryOpenCount >= tryOpenTapCount)
                    {
                        SetEnabled(true);
                    }

                    lastTryOpenTime = Time.unscaledTime;
                }
            }
        }

        public void SubmitPassword()
        {
            // Exact, case-sensitive match. A wrong entry does nothing, and a right one unlocks for
            // the rest of this component's life.
            if (passInput.text == password)
            {
                passwordLocked = false;
                SetEnabled(true);
            }
        }
    }
}
