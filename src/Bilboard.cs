/*
 * Shows the current mission on a UI board. On the NextMission event it writes the mission text and
 * shows the reward cost, and it hides the reward label when the cost is zero.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Payload of the NextMission event. A cost of 0 means no reward label is shown.
/// </summary>
public struct MissionData
{
    public string text;
    public int cost;

    public MissionData(string text, int cost)
    {
        this.text = text;
        this.cost = cost;
    }
}

public class Bilboard : MonoBehaviourEvent
{
    public Text missionText;
    public Text rewardText;

    private void Awake()
    {
        RegisterEvents(
            new KGEvent<MissionData>(Events.NextMission, OnNextMission)
        );
    }

    public void OnNextMission(MissionData missionData)
    {
        missionText.text = missionData.text;
        if (rewardText != null)
        {
            if (missionData.cost != 0)
            {
                rewardText.text = missionData.cost.ToString();
                rewardText.gameObject.SetActive(true);
            }
            else
            {
                rewardText.gameObject.SetActive(false);
            }
        }
        else
        {
            // A missing reward label is only logged; the mission text above has still been set.
            Debug.Log("Error: no mission reward text");
        }
    }
}
