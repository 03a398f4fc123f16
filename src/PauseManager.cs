/*
 * Pauses by setting timeScale to 0, hiding the HUD through NavigationManager and showing the
 * overlay. HidePauseMenu undoes these in reverse order.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour {

    public GameObject pauseOverlay;
    private NavigationManager nav;

    void Start()
    {
        nav = GetComponent<NavigationManager>();
    }

    public void ShowPauseMenu()
    {
        // A timeScale of 0 freezes scaled deltaTime motion and WaitForSeconds until HidePauseMenu
        // restores it to 1.
        Time.timeScale = 0;
        nav.DisplayHUDElements(false);
        pauseOverlay.SetActive(true);
    }

    public void HidePauseMenu()
    {
        pauseOverlay.SetActive(false);
        nav.DisplayHUDElements(true);



        Time.timeScale = 1;
    }
}
