/*
 * Handles a reward reported by League. It grants the coins through the store inventory, adds any
 * medals to the achievement count and refreshes the medal label, fills the popup texts, and marks
 * the reward as pending. The popup opens right away only when no game is running; otherwise the
 * pending flag waits for a later LeagueManager.ShowRewardPopUp call.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueRewardUI : MonoBehaviour {

    public Text rewardCoinsText;
    public Text rewardMedalsText;
    public Text rewardPlaceText;
    MenuManager menuManager;
    LeagueListUI leagueListUI;

    /// <summary>
    /// Set here for each reward and cleared by LeagueManager.ShowRewardPopUp after the popup opens.
    /// </summary>
    public bool needToShow { get; set; }

	// Use this for initialization
	void Start () {
        menuManager = GetComponent<MenuManager>();
        this.leagueListUI = GetComponent<LeagueListUI>();
	}

    public void RewardUpdate(int coins, int medals, int place)
    {
        UpdateData(coins, medals);
        rewardCoinsText.text = coins.ToString();
        rewardMedalsText.text = medals.ToString();
        rewardPlaceText.text = place.ToString();
        needToShow = true;
        if (!menuManager.isGameRunning)
        {
            LeagueManager.Instance.ShowRewardPopUp();
        }
    }

    private void UpdateData(int coins, int medals)
    {
        MySoomla.Store.StoreInventory.GiveItem(TrafficAssets.COIN_CURRENCY.ItemId, coins);
        // The medal label is refreshed only when medals were actually added.
        if (medals > 0)
        {
            AchvManager.Instance.IncAchv(AchvType.MedalsCount, medals);
            this.leagueListUI.UpdateMedalDisplay();
        }
    }

}
