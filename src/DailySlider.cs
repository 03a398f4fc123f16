/*
 * Drives a slide-out panel through the Animator's Open and Close triggers, tracking the open state
 * itself because the Animator is only ever sent triggers. The panel closes when a game starts.
 * Other code sets its description, its button text with the bangs object, and which stamp object
 * is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class DailySlider : MonoBehaviourEvent
{       
    public Text discrText;

    public Text buttonText;

    public GameObject dailyStamps;
    public GameObject day6Stamp;
    public GameObject bangs;
    
    private Animator anim;
    
    private bool isOpen;

	void Awake () {
        // The Animator must sit on the same GameObject as this component.
        anim = GetComponent<Animator>();
        isOpen = false;

        RegisterEvents(
            new KGEvent(Events.StartGame, OnGameStart)
        );
	}

    private void OnGameStart()
    {
        if(isOpen)
        {
            SlideClose();
        }
    }

    public void SideButtonPress()
    {
        if(isOpen)
        {
            SlideClose();
        }
        else
        {
            SlideOpen();
        }
    }

    private void SlideOpen()
    {
        // Only openings are reported to Analytics; closings are not.
        Analytics.CustomEvent("DailyOpen", new Dictionary<string, object>());
        anim.SetTrigger("Open");
        isOpen = true;
    }

    private void SlideClose()
    {
        anim.SetTrigger("Close");
        isOpen = false;
    }

    public void SetDiscription(string text)
    {
        discrText.text = text;
    }

    public void SetButtonText(string text, bool showBangs)
    {
        buttonText.text = text;
        bangs.SetActive(showBangs);
    }

    public void SetCurrentStamp(int index)
    {
        // Index 6 or higher shows day6Stamp, so 5 keeps dailyStamps visible and 6 swaps to
        // day6Stamp.
        var isDay6 = index > 5;

        day6Stamp.SetActive(isDay6);
        dailyStamps.SetActive(!isDay6);
    }
}
