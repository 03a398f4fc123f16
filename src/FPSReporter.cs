using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class FPSReporter : MonoBehaviourEvent
{
    void Awake()
    {
        RegisterEvents(
            new KGEvent(Events.StartGame, OnGameStart)
        );
    }

    void Start()
    {
        if(!Storage.IsFirstGame())
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator FPSCounter()
    {
        float tMax = 3;
        float t = tMax;
        int fps = 0;


        while(t > 0)
        {
            t -= Time.deltaTime;
            fps++;

            yield return null;
        }

        ReportFPS(fps/tMax);
    }

    private void ReportFPS(float fps)
    {
        var isIL2CPP = isIL2CPPBuild();

        var reportDic = new Dictionary<string, object>()
        {
            { "qualitySettings", string.Format("_{0}",Storage.GetQualitySettings()) },
            { "device", SystemInfo.deviceModel },
            { "OS", SystemInfo.operatingSystem },
            { "IL2CPP", isIL2CPP},
            { "FPS", fps}
        };
        Analytics.CustomEvent("First_time_fps", reportDic);
    }

    private void OnGameStart()
    {
        StartCoroutine(FPSCounter());
    }

    private bool isIL2CPPBuild()
    {
        bool IL2CPP = false;
        
#if ENABLE_IL2CPP
        IL2CPP = true;
#endif
        return IL2CPP;
    }
}
