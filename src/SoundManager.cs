/*
 * A sound singleton that persists across scenes. The first instance keeps itself and claims four
 * AudioSources in component order: effects, music, engine and weather. Later copies destroy
 * themselves. The stored sound setting mutes effects and weather together, while music and engine
 * have their own switches.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    
    public AudioClip playerCollision;
    public AudioClip coin;
    public AudioClip odometr;
    public AudioClip button;
    public AudioClip laneChange;
    public AudioClip grom;
    public AudioClip menuMusic;
    public AudioClip gameMusic;

    public AudioClip rainSound;
    public AudioClip snowSound;

    AudioSource audioSource;
    AudioSource audioSourceMusic;
    AudioSource audioSourceEngine;
    AudioSource audioSourceWeather;

    static SoundManager _instance;
    public static SoundManager Instance {
        get { return _instance; }
    }

    void Awake () {
        Initialise ();
    }

    void Initialise () {
        // The GameObject needs at least four AudioSource components, and their order fixes their
        // roles; fewer than four throws here.
        if (_instance == null) {
            _instance = this;
            var comps = GetComponents<AudioSource> ();
            audioSource = comps[0];
            audioSourceMusic = comps[1];
            audioSourceEngine = comps[2];
            audioSourceWeather = comps[3];
            // Only the stored sound setting is applied here. The music and engine sources keep
            // their own mute state.
            SetOnSound (Storage.isEnableAudio ());
            DontDestroyOnLoad (transform.gameObject);
        } else {
            // A reloaded scene brings a new copy, and destroying it lets the first instance and
            // its playing music continue.
            Destroy (gameObject);
        }
    }

    public void PlayCollisionSound () {
        audioSource.PlayOneShot (playerCollision);
    }

    public void PlayCoinSound () {
        audioSource.PlayOneShot (coin);
    }

    public void PlayOdometrSound () {
        audioSource.PlayOneShot (odometr);
    }

    public void PlayButtonSound () {
        audioSource.PlayOneShot (button);
    }

    public void PlayLaneChangeSound () {
        audioSource.PlayOneShot (laneChange);
    }

    public void PlayGromSound () {
        audioSource.PlayOneShot (grom);
    }

    public void ChangeEnginePitch (float pitch, float volume) {
        audioSourceEngine.pitch = pitch;
        audioSourceEngine.volume = volume;
    }

    public void SetOnSound (bool isOn) {
        audioSource.mute = ! isOn;
        audioSourceWeather.mute = ! isOn;
    }

    public void SetOnEngine (bool isOn) {
        audioSourceEngine.mute = ! isOn;
    }

    public void SetOnMusic (bool isOn) {
        audioSourceMusic.mute = ! isOn;
    }

    /// <summary>
    /// Play is called before the mute is applied, so the clip runs silently while sound is off and
    /// becomes audible when SetOnSound(true) unmutes it.
    /// </summary>
    public void EnableRainSound() {
        audioSourceWeather.clip = rainSound;
        audioSourceWeather.Play();
        audioSourceWeather.mute = ! Storage.isEnableAudio();
    }

    public void DisableWeatherSound() {
        // Stopped as well, so turning the sound on again plays no weather outside its area.
        audioSourceWeather.mute = true;
        audioSourceWeather.Stop();
    }
}
