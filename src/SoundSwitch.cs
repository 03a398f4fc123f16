using UnityEngine;

/// <summary>
/// The settings menu's sound button: turns the stored audio setting over and applies it to the
/// effects and weather.
/// </summary>
public class SoundSwitch : MonoBehaviour {

    public void ToggleSound () {
        SoundManager.Instance.SetOnSound (Storage.ToggleEnableAudio ());
    }
}
