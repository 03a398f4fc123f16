/*
 * Counts down each time this object is enabled and closes the continue popup at the end.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ContinueClose : MonoBehaviour {

    public int maxTime;
    public Text timeText;
    public MenuManager menuManager;
    private bool isEnabled;

    private void OnEnable() {
        Debug.Log("ContinueTimer");

        StartCoroutine(StartTimer());
        isEnabled = true;
    }

    public void OnDisable() {
        isEnabled = false;
    }

    IEnumerator StartTimer() {
        // Counts down to 0 inclusive, so maxTime 3 shows 3, 2, 1, 0 and finishes after 4 seconds.
        for(int timeLeft = maxTime; timeLeft >=0; timeLeft--) {
            timeText.text = timeLeft.ToString();
            yield return new WaitForSeconds(1);
        }

        // Skipped if OnDisable ran during the countdown.
        if (isEnabled) {
            menuManager.ContinuePopUpClose();
        }
    }
}
