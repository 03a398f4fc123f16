/*
 * Turns speed into engine pitch and volume through SoundManager. The engine sound starts at game
 * start when audio is enabled and stops on player death. A lane change plays a short pitch rise.
 * The shared flag allowPitchChange is cleared while that rise plays, so speed-driven ChangePitch
 * calls are ignored until it ends. The static Instance is set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class EngineSoundManager : MonoBehaviourEvent {

    private float curPitch;
    private float curVolume;
    private bool allowPitchChange;
    private Coroutine laneChangeSound;
    private static EngineSoundManager _instance;

    public static EngineSoundManager Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;

        RegisterEvents(
            new KGEvent(Events.StartGame, OnGameStart),
            new KGEvent(Events.PlayerDeath, OnPlayerDeath)
        );

        allowPitchChange = true;
    }

    private void OnGameStart()
    {
        if(Storage.isEnableAudio())
        {
            SoundManager.Instance.SetOnEngine(true);
        }
    }

    private void OnPlayerDeath()
    {
        SoundManager.Instance.SetOnEngine(false);
    }

    public void ChangeLane()
    {
        // A new lane change cuts the last one's rise short, so only the newest lets speed set the
        // pitch again.
        if (laneChangeSound != null)
        {
            StopCoroutine(laneChangeSound);
        }
        laneChangeSound = StartCoroutine(ChangeLaneSound());
    }

    /// <summary>
    /// Pitch and volume from 0(silence) to 2(highest)
    /// </summary>
    public void ChangePitch(float curSpeed, float maxSpeed)
    {
        if (allowPitchChange)
        {
            // maxSpeed must be nonzero. For example, curSpeed 15 and maxSpeed 30 give pitch 1.5
            // and volume 0.8 + 0.25 = 1.05.
            curPitch = curSpeed / maxSpeed + 1;//Min 1 - Max 2
            curVolume = 0.8f + curSpeed / maxSpeed / 2;//Min 0.8 - Max 1.3
            SoundManager.Instance.ChangeEnginePitch(curPitch, curVolume);
        }
    }

    private IEnumerator ChangeLaneSound()
    {
        allowPitchChange = false;

        // The pitch is captured at the start so the rise returns to it. For example, 1.5 goes to
        // 2.0 for 0.2 s, then 2.2 for 0.3 s, then back to 1.5, while the volume stays unchanged.
        float startPitch = curPitch;

        SoundManager.Instance.ChangeEnginePitch(startPitch + 0.5f, curVolume);
        yield return new WaitForSeconds(0.2f);
        SoundManager.Instance.ChangeEnginePitch(startPitch + 0.7f, curVolume);
        yield return new WaitForSeconds(0.3f);
        SoundManager.Instance.ChangeEnginePitch(startPitch, curVolume);

        allowPitchChange = true;
    }
    
    private IEnumerator PlayStartUpSound()
    {
        // Holds pitch at 1 and raises the volume from about 0 toward 0.7 over 0.7 seconds of frame
        // time.
        var timeLeft = .7f;

        while(timeLeft > 0)
        {
            SoundManager.Instance.ChangeEnginePitch(1f, .7f - timeLeft);
            timeLeft -= Time.deltaTime;
            yield return null;
        }
    }
}
