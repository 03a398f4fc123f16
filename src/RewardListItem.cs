using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one reward's coin and medal counts as text and can hide its own GameObject.
/// </summary>
public class RewardListItem : MonoBehaviour
{
    public Text cointText;
    public Text medalsText;
    
    public void SetReward(LeagueListUI.Reward reward)
    {
        cointText.text = reward.coins.ToString();
        medalsText.text = reward.medals.ToString();
    }

    public void SetVisible(bool isVisible)
    {
        this.gameObject.SetActive(isVisible);
    }
}
