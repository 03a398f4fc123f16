using UnityEngine;

public class WeatherManager : MonoBehaviour
{
    /// <summary>
    /// Holds Ligthning.
    /// </summary>
    public GameObject rain;
    /// <summary>
    /// Holds SnowSoundEnable.
    /// </summary>
    public GameObject snow;

    public void SetNormalWeather()
    {
        rain.SetActive(false);
        snow.SetActive(false);
    }
}
