using UnityEngine;

public class WeatherManager : MonoBehaviour
{
    /// <summary>
    /// The road's pieces; a town's base block holds its rain (Ligthning) or snow (SnowSoundEnable).
    /// </summary>
    public Transform road;

    public void SetNormalWeather()
    {
        foreach (Ligthning rain in road.GetComponentsInChildren<Ligthning>())
        {
            rain.gameObject.SetActive(false);
        }
        foreach (SnowSoundEnable snow in road.GetComponentsInChildren<SnowSoundEnable>())
        {
            snow.gameObject.SetActive(false);
        }
    }
}
