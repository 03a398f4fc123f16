/*
 * Decides at startup whether ads may be personalised and raises CanContinue once that is settled.
 * Start registers the plugin callbacks, requests consent info for publisherID and starts a
 * ten-second timeout. The plugin result or the timeout only queues actions, and Update runs them
 * on Unity's main thread. Inside the EU a stored answer is reused or the consent panel is shown;
 * outside it, personalised ads are assumed. Each of these paths also queues StopTimer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class GDPRManager : MonoBehaviour {
    #region Events handling

    GDPRAdmob.GDPRAdmobPlugin gdprAdmobPlugin;

    /// <summary>
    /// Set in AddListener so OnDestroy only unsubscribes handlers that were actually added.
    /// </summary>
    private bool registeredListeners = false;

    // dirty hack to run all events on the main thread
    private static readonly ConcurrentQueue<Action> ExecuteOnMainThread = new ConcurrentQueue<Action>();

    /// <summary>
    /// Stays false until a stored answer is applied, a non-EU result arrives or a panel button is
    /// clicked.
    /// </summary>
    public bool CanContinue { get; private set; }

    private Coroutine failTimer;

    #endregion
    private void Start() {
        InitGDPRPlugin();

        CheckConsentAsync();

        // The handle is kept so StopTimer can cancel the timeout once a result has been handled.
        failTimer = StartCoroutine(FailTimer());
    }

    public virtual void Update() {
        Action action;
        // Drains every queued action each frame, running them in the order they were enqueued.
        while (ExecuteOnMainThread.TryDequeue(out action))
            action.Invoke();
    }

    private IEnumerator FailTimer() {
        // Ten one-second waits give the plugin about 10 seconds to answer.
        for (int i = 0; i < 10; i++) {
            yield return new WaitForSeconds(1);
        }

        // fail load. just move on to load game.
        OnFailedToUpdateConsentInfo("Consent SDK::  timeout");
    }

    private void OnConsentInfoUpdated(int consentStatus, bool isInEU) {             

        if (isInEU) {
            ExecuteOnMainThread.Enqueue(CheckGDPRConsent);
        } else {
            ExecuteOnMainThread.Enqueue(SetPersAdsAsync);                 
        }

        // Queued after the decision so the timeout cannot also trigger the fallback path.
        ExecuteOnMainThread.Enqueue(StopTimer);
    }

    private void SetPersAdsAsync() {
        // if not in eu, assume persionalised ads        
        GDPRStorage.SetAdsPersonalisation(true);
        CanContinue = true;                       
    }

    private void CheckGDPRConsent() {        
        // A stored earlier answer is reused; otherwise the panel is shown and CanContinue stays
        // false until a button is clicked.
        if (GDPRStorage.hadAskedGDPR()) {
            bool res = GDPRStorage.GetGDPRAskedConsent();
            GDPRStorage.SetAdsPersonalisation(res);
            CanContinue = true;                       
        } else {
            gdprPanel.SetActive(true);            
        }   
    }
    
    public void OnConsentClick() {        
        ConsentResult(true);
    }

    public void OnDissentClick() {                 
        ConsentResult(false);
    }

    private void ConsentResult(bool hasConsented) {
        GDPRStorage.SetConsentResult(hasConsented);

        CanContinue = true;
    }

    private void OnFailedToUpdateConsentInfo(string error) {
        Debug.Log("Consent SDK error: " + error);

        // The failure path falls back to the EU handling, so it reuses a stored answer or shows
        // the panel.
        ExecuteOnMainThread.Enqueue(CheckGDPRConsent);
        ExecuteOnMainThread.Enqueue(StopTimer);
    }

    private void StopTimer() {
        if (failTimer != null)
            StopCoroutine(failTimer);
    }

    private void CheckConsentAsync() {
        gdprAdmobPlugin.CheckConsent(new string[] { publisherID });
    }

    private void InitGDPRPlugin() {
        gdprAdmobPlugin = GDPRAdmob.GDPRAdmobPlugin.GetInstance();
        gdprAdmobPlugin.SetDebug(0);
        gdprAdmobPlugin.Init();        

        AddListener();
    }

    private void AddListener() {
        registeredListeners = true;
        gdprAdmobPlugin.OnConsentInfoUpdated += OnConsentInfoUpdated;
        gdprAdmobPlugin.OnFailedToUpdateConsentInfo += OnFailedToUpdateConsentInfo;
    }

    private void RemoveListener() {
        gdprAdmobPlugin.OnConsentInfoUpdated -= OnConsentInfoUpdated;
        gdprAdmobPlugin.OnFailedToUpdateConsentInfo -= OnFailedToUpdateConsentInfo;
    }

    private void OnDestroy() {
        RemoveGDPRListeners();
    }
    
    private void RemoveGDPRListeners() {
        if (registeredListeners) {
            RemoveListener();

        }
    }

    #region Inspector fields
    public GameObject gdprPanel;

    private string publisherID = "pub-XXXXXXXXXXXXXXXX"; // Replace with your publisher ID (sometimes called pubID).
    #endregion
}
