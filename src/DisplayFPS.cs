/*
 * Shows a frame-rate readout on this object's Text, averaged over updateInterval seconds, along
 * with the lowest and highest per-frame rates in that interval. It disables itself when no Text is
 * found.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayFPS : MonoBehaviour
{
    private Text textDisplay;
    public float updateInterval = 0.5f;
    private float accum = 0;
    private int frames = 0;
    private float timeleft;
    private int min = 2000;
    private int max = 0;

    void Start()
    {
        textDisplay = GetComponent<Text>();

        if (!textDisplay)
        {
            Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // The average adds timeScale/deltaTime, so it scales with game speed, while min and max
        // use the raw 1/deltaTime (0.02 s gives 50).
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        int fps = Mathf.RoundToInt(1.0f / Time.deltaTime);
        max = Mathf.Max(max, fps);
        min = Mathf.Min(min, fps);

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            float averageFps = accum / frames;
            textDisplay.text = string.Format("{0:F0} FPS <size=24>[{1} - {2}]</size>", averageFps, min, max);
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
            max = 0;
            // 2000 starts above any expected rate, so the next interval's first frame replaces it.
            min = 2000;
        }
    }
}
