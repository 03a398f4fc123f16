/*
 * Switches between four league status panels (no entry, no internet, results, loading). Only one
 * is shown at a time, and it is moved to either the main-menu anchor or the lose-menu anchor
 * first. The results and loading views also turn the list loading indicator off or on. Two tab
 * setters show or hide the daily and global tabs on their own.
 */
using UnityEngine;

public class LeagueUI : MonoBehaviour
{
    public GameObject noEnter;
    public GameObject noInet;
    public GameObject results;
    public GameObject loading;

    public GameObject leagueList;
    public GameObject loadingListIndicator;

    public RectTransform mainMenuPosition;
    public RectTransform loseMenuPosition;

    public GameObject dailyTab;
    public GameObject globalTab;

    /// <summary>
    /// Cached in Awake, so Show depends on Awake having run first.
    /// </summary>
    private RectTransform noEnterRT;
    private RectTransform noInetRT;
    private RectTransform resultsRT;
    private RectTransform loadingRT;


    void Awake()
    {
        noEnterRT = noEnter.GetComponent<RectTransform>();
        noInetRT = noInet.GetComponent<RectTransform>();
        resultsRT = results.GetComponent<RectTransform>();
        loadingRT = loading.GetComponent<RectTransform>();
    }

    public void ShowNoEnter(bool isMainMenu)
    {
        Show(noEnter, noEnterRT, isMainMenu);
    }

    public void ShowNoInet(bool isMainMenu)
    {
        Show(noInet, noInetRT, isMainMenu);
    }

    public void ShowResults(bool isMainMenu)
    {
        Show(results, resultsRT, isMainMenu);
        // Hiding the indicator here and showing it in ShowLoading keeps it in sync with the
        // loading panel. HideAll leaves the indicator as it is.
        loadingListIndicator.SetActive(false);
    }

    public void ShowLoading(bool isMainMenu)
    {
        Show(loading, loadingRT, isMainMenu);
        loadingListIndicator.SetActive(true);
    }

    /// <summary>
    /// Moves the panel to the chosen anchor's world position. It then hides all four panels before
    /// enabling the requested one, so the requested panel ends up visible.
    /// </summary>
    private void Show(GameObject panel, RectTransform panelRT, bool isMainMenu)
    {
        Vector3 newPosition = isMainMenu ? mainMenuPosition.position : loseMenuPosition.position;
        panelRT.position = newPosition;

        HideAll();
        panel.SetActive(true);
    }

    public void HideAll()
    {
        noEnter.SetActive(false);
        noInet.SetActive(false);
        results.SetActive(false);
        loading.SetActive(false);
    }

    /// <summary>
    /// The tab's active state simply follows isEnabled.
    /// </summary>
    public void LeagueDailySelect(bool isEnabled)
    {
        if (isEnabled)
        {
            dailyTab.SetActive(true);
        }
        else
        {
            dailyTab.SetActive(false);
        }
    }

    /// <summary>
    /// Independent of the daily tab: enabling one does not hide the other.
    /// </summary>
    public void LeagueGlobalSelect(bool isEnabled)
    {
        if (isEnabled)
        {
            globalTab.SetActive(true);
        }
        else
        {
            globalTab.SetActive(false);
        }
    }
}
