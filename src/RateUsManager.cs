/*
 * After each soft restart, decides whether to show the rate-us popup and shows it at most once per
 * install. All five conditions must hold: not yet shown, more than 10 stored games, a high score
 * above 40, more than two games this session, and a day later than the first check. GoToStore
 * opens the store page, steps back in navigation and logs a click event when Firebase is usable.
 */
using UnityEngine;
using UnityEngine.Events;
using MySoomla;

public class RateUsManager : MonoBehaviourEvent {
    private static string key_rateUsDay = "rateus_day";
    private static string key_alreadyRated = "rateUs_done_B";

    /// <summary>
    /// Because this is static, the count survives scene reloads and resets only when the app
    /// restarts.
    /// </summary>
    private static int sessionGameIndex = 0;

    private void Awake () {
        RegisterEvents(new KGEvent (Events.SoftRestart, Show));
    }

    private void Show () {
        sessionGameIndex++;
        if (! NeedToShow()) {
            return;
        }
        // The flag is stored before the popup opens, so closing it without rating still counts as
        // shown.
        StorageProvider.SetBool(key_alreadyRated, true);
        GetComponent<MenuPopUpManager>().ShowRateUs ();
    }

    private bool NeedToShow () {
        // The log call evaluates SameDay too, so the first day is recorded on the first Show even
        // when the other conditions fail.
        Debug.Log(string.Format("reted: {0}, gameIndex: {1}, highScore: {2}, isSameDay: {3}, sessionIndex: {4}",
            StorageProvider.GetBool(key_alreadyRated, false),
           Storage.GetGameIndex (),
            Storage.GetHighScore (),
            SameDay(),
            sessionGameIndex));

        // For example, the 11th stored game, a high score of 41 and the third game this session on
        // a day after the recorded one shows the popup.
        return  ! StorageProvider.GetBool(key_alreadyRated, false) 
                &&   Storage.GetGameIndex () > 10
                &&   Storage.GetHighScore () > 40
                &&   sessionGameIndex > 2
                &&   ! SameDay ();
    }

    /// <summary>
    /// The first call records today, so the first day never qualifies.
    /// </summary>
    private bool SameDay() {
        int lastRateUsDay = StorageProvider.GetInt(key_rateUsDay, -1);
        // This is a whole-day count from DateTime.MinValue using the local date. The recorded day
        // is never overwritten afterwards, so every later day passes.
        int currentDay = (System.DateTime.Today - System.DateTime.MinValue).Days;

        if (lastRateUsDay == -1) {
            StorageProvider.SetValue(key_rateUsDay, currentDay.ToString());
            lastRateUsDay = currentDay;
        }

        return currentDay == lastRateUsDay;
    }

    public void GoToStore() {
        string url = "https://play.google.com/store/apps/details?id=com.examplestudio.traffic&referrer=utm_source%3Dtraffic%26utm_medium%3Dapp%26utm_campaign%3DreviewPopUp";
        Application.OpenURL(url);
        GetComponent<NavigationManager>().GoBack();
        
        if (FirebaseCheckDependencies.canUse) {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("RateUsPopUp_Click");
        }
    }
}
