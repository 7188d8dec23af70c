/*
 * Tracks whether a game session is running, paused or counting down to resume, and raises events
 * at each change. StartGame and StopGame bracket a session, and Pause only acts inside one. Resume
 * either ends the pause at once or starts a countdown of resumingCountdown seconds, which Update
 * finishes using unscaled time. Sending the app to the background pauses a running session; in the
 * editor this happens only when pauseInEditor is set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TORVEVIK.UnityToolkit {
    public class PauseController : MonoBehaviour {
        [SerializeField] private bool pauseInEditor = false;

        [SerializeField] private int resumingCountdown = 0;

        /// <summary>
        /// If true, StartGame has been called (but not StopGame).
        /// </summary>
        public bool Started { get; private set; }

        /// <summary>
        /// If true, gameplay should be suspended (not updated).
        /// </summary>
        public bool Paused { get; private set; }

        /// <summary>
        /// If true, countdown before to resume
        /// </summary>
        public bool Resuming { get; private set; }

        public float ResumingRemainingTime
        {
            get
            {
                // For example, with a countdown of 3 and Resume called at unscaled time 10, this
                // returns 1.5 at time 11.5 and 0 from time 13 on.
                float elapsed = Time.unscaledTime - resumingTime;
                if (elapsed > resumingCountdown) return 0;
                return resumingCountdown - elapsed;
            }
        }

        [HideInInspector] public UnityEvent onGamePaused;
        [HideInInspector] public UnityEvent onGameResuming;
        [HideInInspector] public UnityEvent onGameResumed;

        private float resumingTime;

        public void StartGame() {
            Resuming = false;
            Paused = false;
            Started = true;
        }

        public void StopGame() {
            Resuming = false;
            Started = false;
            Paused = false;
        }

        void OnApplicationPause(bool pauseStatus) {

            if(pauseInEditor || !Application.isEditor) {
                if (pauseStatus && !Paused && Started) {
                    Pause();
                }
            }
        }

        public void Pause() {
            if (Started) {
                Resuming = false;
                // Listeners run before Paused is set, so during the event they still read Paused
                // as false.
                onGamePaused.Invoke();
                Paused = true;
            }
        }

        public void Resume() {
            // Resume does not check Started or Paused; it always starts the countdown or resumes
            // immediately.
            if (resumingCountdown > 0) {
                Resuming = true;

                onGameResuming.Invoke();

                resumingTime = Time.unscaledTime;
            } else {
                Resumed();
            }
        }

        public void Update() {
            if (Resuming) {
                float elapsed = Time.unscaledTime - resumingTime;
                // Unscaled time lets the countdown run even when Time.timeScale is zero during the
                // pause.
                if (elapsed > resumingCountdown) {
                    Resumed();
                }
            }
        }

        private void Resumed() {
            Resuming = false;
            // As with pausing, listeners run while Paused still reads true.
            onGameResumed.Invoke();
            Paused = false;
        }
    }
}
