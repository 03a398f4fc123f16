/*
 * Debug panel that logs the supported screen resolutions, toggles two lights, and cycles
 * fullscreen resolutions while showing the current one in a label.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cheats : MonoBehaviour {

    public Text text;
    public GameObject light1;
    public GameObject light2;

    private int resIndex;

	// Use this for initialization
	void Start () {
        Debug.Log("Found Resolutions: " + Screen.resolutions.Length);
        foreach (var res in Screen.resolutions) {
            Debug.Log(res);
        }
        text.text = Screen.currentResolution.ToString();
    }

    public void ToogleLight1() {
        // Flips the object's own active flag on each call.
        light1.SetActive(!light1.activeSelf);
    }

    public void ToogleLight2() {
        light2.SetActive(!light2.activeSelf);
    }

    /// <summary>
    /// Cycles through 1080x1920, 720x1280 and 540x960, then starts over; resIndex holds the next
    /// one to apply.
    /// </summary>
    public void CycleResolutions() {
        if(resIndex == 0) {
            Screen.SetResolution(1080, 1920, true);
            resIndex = 1;
        } else if(resIndex == 1) {
            Screen.SetResolution(720, 1280, true);
            resIndex = 2;
        } else if(resIndex == 2) {
            Screen.SetResolution(540, 960, true);
            resIndex = 0;
        }
        text.text = Screen.currentResolution.ToString();
    }

    // Update is called once per frame
    void Update () {
		
	}

}
