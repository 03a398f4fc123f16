/*
 * Wraps a looping AudioSource that is added to the given script's GameObject. Play and Stop only
 * set a target volume. The owner must call Update every frame to move the real volume toward that
 * target and to stop playback once a fade-out reaches near silence.
 */
namespace DigitalRuby.RainMaker
{
    using UnityEngine;

    /// <summary>
    /// Looping audio source that fades towards a target volume.
    /// </summary>
    public class LoopingAudioSource
    {
        public AudioSource AudioSource { get; private set; }
        public float TargetVolume { get; private set; }
        /// <summary>
        /// Creates the source stopped, with a target of 1, so nothing plays until Play is called.
        /// </summary>
        public LoopingAudioSource(MonoBehaviour script, AudioClip clip)
        {
            AudioSource = script.gameObject.AddComponent<AudioSource>();
            AudioSource.loop = true;
            AudioSource.clip = clip;
            AudioSource.Stop();
            this.TargetVolume = 1.0f;
        }

        public void Play(float targetVolume)
        {
            // A new start begins at volume 0 and fades in. If the clip is already playing, for
            // example mid fade-out, the current volume is kept and only the target changes.
            if (!AudioSource.isPlaying)
            {
                AudioSource.volume = 0.0f;
                AudioSource.Play();
            }
            this.TargetVolume = targetVolume;
        }

        /// <summary>
        /// Playback continues until Update has faded the volume out.
        /// </summary>
        public void Stop()
        {
            TargetVolume = 0.0f;
        }

        public void Update()
        {
            if (AudioSource.isPlaying)
            {
                // Each frame moves the deltaTime fraction of the remaining gap. From 0 toward 1
                // with deltaTime 0.02, the volume becomes 0.02, then about 0.0396, and so on.
                float volume = Mathf.Lerp(AudioSource.volume, TargetVolume, Time.deltaTime);
                AudioSource.volume = volume;
                // Lerp never quite reaches 0, so the source stops under the 0.001 threshold.
                if (TargetVolume == 0.0f && volume < 0.001f)
                {
                    AudioSource.Stop();
                }
            }
        }
    }
}
