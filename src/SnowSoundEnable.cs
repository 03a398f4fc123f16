using UnityEngine;

/// <summary>
/// Turns the weather audio off whenever this object is disabled, including when it is destroyed.
/// </summary>
public class SnowSoundEnable : MonoBehaviour {

    void OnEnable() {
    }

    void OnDisable() {
        SoundManager.Instance.DisableWeatherSound();
    }   
}
