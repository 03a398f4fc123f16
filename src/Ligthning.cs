/*
 * While enabled, waits a random timeMin to timeMax seconds, then starts a flash. Each flash plays
 * thunder, raises the light's intensity by lightIncVelocity per second up to maxIntencity, holds
 * for timeApogy, then lowers it back to its enabled value. The rain sound starts with the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ligthning : MonoBehaviour {

    public Light light;
    public float timeMin;
    public float timeMax;
    public float timeApogy;
    public float lightIncVelocity;
    public float lightDecVelocity;
    public float maxIntencity;
    private float startIntencity;
    private bool isEnable;
    
    void OnEnable()
    {
        isEnable = true;
        // The intensity every flash returns to, and OnDisable restores.
        startIntencity = light.intensity;
        StartCoroutine(GromLoop());
    }

    IEnumerator GromLoop()
    {
        SoundManager.Instance.EnableRainSound();
        while (isEnable)
        {
            var rndTime = Random.Range(timeMin, timeMax);
            yield return new WaitForSeconds(rndTime);
            // The component may have been disabled during the wait, so the flag is checked again
            // before a flash starts.
            if(isEnable)
            {
                StartCoroutine(Grom());
            }
        }
        // Reached only if the loop ends while its coroutine still runs. Deactivating the
        // GameObject stops its coroutines.
        SoundManager.Instance.DisableWeatherSound();
    }

    IEnumerator Grom()
    {
        SoundManager.Instance.PlayGromSound();

        while (light.intensity < maxIntencity)
        {
            light.intensity += lightIncVelocity * Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(timeApogy);

        while (light.intensity > startIntencity)
        {
            light.intensity -= lightDecVelocity * Time.deltaTime;
            yield return null;
        }

        // The decrement overshoots below the start value, so the intensity is snapped back to it
        // exactly.
        light.intensity = startIntencity;
    }
    
    void OnDisable()
    {
        isEnable = false;
        // Restores the intensity in case a flash was stopped partway.
        light.intensity = startIntencity;
        SoundManager.Instance.DisableWeatherSound();
    }
}
