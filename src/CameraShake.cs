using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera on player death, then returns it to its start.
/// </summary>
public class CameraShake : MonoBehaviourEvent
{
    public float duration = 0.0f;
    public float magnitude = 0.0f;

    public bool fallow = false;

    private void Awake()
    {
        RegisterEvents(new KGEvent(Events.PlayerDeath, ShakeCamera));
    }

    public void ShakeCamera()
    {
        StartCoroutine(Shake());
    }

    private IEnumerator Shake()
    {
        float elapsed = 0.0f;

        Vector3 originalCamPos = transform.position;

        // Always six steps of duration/6 each, regardless of duration; zero duration skips the
        // shake.
        while (elapsed < duration)
        {
            elapsed += duration / 6.0f;
            // 's'-value of where percentage complete is
            float percentComplete = elapsed / duration;
            // perl-in-style damper
            float damper = (1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f));
            // Calc self centered x- and y-values
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            // Adjust values
            x *= magnitude * damper;
            y *= magnitude * damper;
            // Set screen position based on values
            transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
            // Wait to execute next iteration
            yield return new WaitForSeconds(duration / 6.0f);
        }
        // Return to original screen position
        transform.position = originalCamPos;
    }
}
