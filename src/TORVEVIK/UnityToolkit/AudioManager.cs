/*
 * Switches mixer groups on and off and plays music through one current AudioSource, either by a
 * hard switch or by a timed cross-fade. SFX and music are toggled through exposed mixer parameters
 * named in the inspector. PlayMusic and CrossFadeMusic both cancel a running fade first, so at
 * most one fade runs, and both make the new source current immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace TORVEVIK.UnityToolkit
{
    public class AudioManager : MonoBehaviour
    {
        public AudioMixer mixer;
        public string sfxVolumeParamName;
        public string musicVolumeParamName;

        private AudioSource currentMusicSource;
        private IEnumerator crossFadeCoroutine; //crossfade can be active only 1 at a time
        private AudioSource crossFadePrevSource; //the source the active crossfade fades out

        public void Setup(bool sfxEnabled, bool musicEnabled)
        {
            SetMusicEnabled(musicEnabled);
            SetSFXEnabled(sfxEnabled);
        }

        public void SetMusicEnabled(bool enabled)
        {
            SetGroupEnabled(musicVolumeParamName, enabled);
        }

        public void SetSFXEnabled(bool enabled)
        {
            SetGroupEnabled(sfxVolumeParamName, enabled);
        }

        private void SetGroupEnabled(string paramName, bool enabled)
        {
            // 0 dB leaves the group at its set level and -100 dB silences it in practice. The
            // parameters must be exposed on the mixer under these names.
            mixer.SetFloat(paramName, enabled ? 0f : -100f);
        }

        public void StopCurrentMusic()
        {
            if (currentMusicSource != null)
            {
                currentMusicSource.Stop();
                currentMusicSource = null;
            }
        }

        public void PlayMusic(AudioSource source)
        {
            StopCrossFade();
            StopCurrentMusic();
            source.volume = 1f;
            source.Play();
            currentMusicSource = source;
        }

        private void StopCrossFade()
        {
            if (crossFadeCoroutine != null)
            {
                StopCoroutine(crossFadeCoroutine);
                crossFadeCoroutine = null;
                // A stopped coroutine never reaches its own Stop call, so the outgoing source is
                // stopped here.
                if (crossFadePrevSource)
                {
                    crossFadePrevSource.Stop();
                }
            }
        }

        public void CrossFadeMusic(AudioSource newSource, float duration)
        {
            StopCrossFade();
            // The replaced source becomes the fade-out target, and the new source counts as
            // current before the fade ends.
            crossFadePrevSource = currentMusicSource;
            crossFadeCoroutine = CrossFadeCoroutine(currentMusicSource, newSource, duration);
            currentMusicSource = newSource;
            StartCoroutine(crossFadeCoroutine);
        }

        /// <summary>
        /// Fades linearly in game time, so the fade pauses while Time.timeScale is 0. Example:
        /// duration 2 at t 0.5 sets the old source to 0.75 and the new one to 0.25. A duration of 0
        /// or less skips the loop and switches at once, and either source may be null.
        /// </summary>
        private IEnumerator CrossFadeCoroutine(AudioSource prevSource, AudioSource newSource, float duration)
        {
            if (newSource)
            {
                newSource.Play();
            }

            float t = 0f;
            
            while (t < duration)
            {
                var advance = t / duration;

                if (prevSource)
                {
                    prevSource.volume = 1f - advance;
                }

                if (newSource)
                {
                    newSource.volume = advance;
                }

                yield return new WaitForEndOfFrame();

                t += Time.deltaTime;
            }

            if (prevSource)
            {
                prevSource.Stop();
            }

            if (newSource)
            {
                newSource.volume = 1f;
            }

            // Cleared so that a later StopCrossFade sees no fade running and leaves
            // crossFadePrevSource alone.
            crossFadeCoroutine = null;
            yield return null;
        }
    }
}
