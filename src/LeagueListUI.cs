/*
 * Builds the full league list by instantiating row prefabs under listRoot and inserting a
 * reward-tier header before the row where each tier starts, then resizes listRoot to fit.
 * OnListUpdate runs four steps in order: SyncCount adds rows and never removes them, SetVisibility
 * hides rows and headers beyond the current count, SyncData fills the rows, and SetListLength sets
 * the height. Start creates the first tier's header and the lists, so it must run before any list
 * update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LeagueListUI : MonoBehaviour
{
    /// <summary>
    /// The coins and medals for a tier, plus the zero-based row index where that tier begins.
    /// </summary>
    public struct Reward
    {
        public int coins;
        public int medals;
        public int index;

        public Reward(int coins, int medals, int index)
        {
            this.coins = coins;
            this.medals = medals;
            this.index = index;
        }
    }

    public GameObject listItemPrefab;
    public GameObject rewardItemPrefab;
    public RectTransform listRoot;

    public Text medalDisplay;

    VerticalLayoutGroup layoutGroup;

    /// <summary>
    /// Tiers must be in ascending index order, because AddRewardItem and SetVisibility walk through
    /// them one after another.
    /// </summary>
    List<Reward> rewardList = new List<Reward>() {
        new Reward(2000, 2, 0),
        new Reward(500, 1, 3),
        new Reward(200, 0, 10),
        new Reward(50, 0, 20),
        new Reward(0, 0, 100)
    };

    List<RewardListItem> rewardItems;
    /// <summary>
    /// The row index at which the next header is inserted, or -1 after the last tier.
    /// </summary>
    int nextRewardIndex;
    int rewardCount;

    float itemHeight;

    List<LeagueListItem> list;

    /// <summary>
    /// Starts at -1 so the first SetListLength call always resizes.
    /// </summary>
    int lastCount = -1;

    // Use this for initialization
    void Start()
    {
        this.layoutGroup = this.listRoot.GetComponent<VerticalLayoutGroup>();
        this.list = new List<LeagueListItem>();
        this.rewardItems = new List<RewardListItem>();
        this.itemHeight = listItemPrefab.GetComponent<RectTransform>().rect.height;
        this.AddRewardItem();
        this.UpdateMedalDisplay();
    }

    void AddRewardItem()
    {
        GameObject instance = Instantiate(rewardItemPrefab, listRoot);
        RewardListItem rewardInstance = instance.GetComponent<RewardListItem>();
        rewardInstance.SetReward(rewardList[this.rewardCount]);
        this.rewardItems.Add(rewardInstance);
        this.rewardCount++;
        if (this.rewardCount < this.rewardList.Count)
        {
            this.nextRewardIndex = this.rewardList[this.rewardCount].index;
        }
        else
        {
            // Last item or no next item.
            this.nextRewardIndex = -1;
        }
    }


    public void OnListUpdate(int playerIndex, int updownStatus, List<ScoreName> scoreList)
    {
        SyncCount(scoreList.Count);
        SetVisibility(scoreList.Count);
        SyncData(scoreList, playerIndex);
        SetListLength(scoreList.Count);
    }


    void SyncCount(int inCount)
    {
        int listCount = this.list.Count;
        if (inCount > listCount)
        {
            // Example: with 0 existing rows and inCount 12, the header for tier 0 already exists
            // from Start, the 500-coin header is added before row 3, and the 200-coin header
            // before row 10. Headers are created just before their row, so each one sits directly
            // above it.
            for (int I = 0; I < (inCount - listCount); I++)
            {
                if ((listCount + I) == this.nextRewardIndex)
                {
                    AddRewardItem();
                }
                GameObject instance = Instantiate(listItemPrefab, listRoot);
                this.list.Add(instance.GetComponent<LeagueListItem>());
            }
        }
    }

    void SetListLength(int listCount)
    {
        int neededPanels = this.TallyPanels(listCount);
        if (neededPanels == this.lastCount)
        {
            return;
        }
        float spacing = this.layoutGroup.spacing;
        // Headers are counted at row height. Example: itemHeight 100, spacing 10, 15 panels and
        // padding 20 + 20 give 1690.
        float height = ((this.itemHeight + spacing) * neededPanels)
            + this.layoutGroup.padding.top + this.layoutGroup.padding.bottom;
        this.lastCount = neededPanels;
        Vector2 size = this.listRoot.sizeDelta;
        size.Set(size.x, height);
        this.listRoot.sizeDelta = size;
    }

    /// <summary>
    /// Example: 12 rows gives 12 plus the headers for tiers 0, 3 and 10. The loop stops at tier 20
    /// because 12 is not above 20, so the result is 15.
    /// </summary>
    int TallyPanels(int listCount)
    {
        int total = listCount;
        for (int I = 0; I < this.rewardList.Count; I++)
        {
            // The first tier row is always there; a later one only once a player row follows it.
            if (I == 0 || listCount > this.rewardList[I].index)
            {
                total += 1;
            }
            else
            {
                break;
            }
        }
        return total;
    }

    /// <summary>
    /// Counts direct children of this component's own transform whose activeSelf is set, whatever
    /// the state of their ancestors.
    /// </summary>
    int ActiveChildren(Transform parent)
    {
        int activeCount = 0;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
            {
                activeCount += 1;
            }
        }
        return activeCount;        
    }

    void SetVisibility(int inCount)
    {
        Debug.LogFormat("SetVisibility inC: {0}, lC: {1}", inCount, this.list.Count);
        int listCount = this.list.Count;
        // Starts at tier 1 because the tier-0 header is never hidden here.
        int rewardIndex = 1;
        Reward reward = this.rewardList[rewardIndex];
        int showRewardIndex = reward.index;
        for (int I = 0; I < listCount; I++)
        {
            list[I].SetVisible(I < inCount);
            if (I == showRewardIndex)
            {
                // A header is shown only when the row it precedes is shown; that header exists
                // because SyncCount created it when that row was added. After the last tier,
                // showRewardIndex keeps a row index that has already passed, so no further header
                // is matched.
                rewardItems[rewardIndex].SetVisible(I < inCount);
                rewardIndex += 1;
                if (rewardIndex < this.rewardList.Count)
                {
                    showRewardIndex = this.rewardList[rewardIndex].index;
                }
            }
        }
    }

    void SyncData(List<ScoreName> scoreList, int playerIndex)
    {
        Debug.Log("Data");
        for (int I = 0; I < scoreList.Count; I++)
        {
            ScoreName score = scoreList[I];
            // Places are shown one-based, and the row at playerIndex gets the player colour.
            list[I].SetData(I + 1, score.score, score.userName, I == playerIndex);
        }
    }

    public void UpdateMedalDisplay()
    {
        // The medal count comes from AchvManager, so it also reflects medals granted by
        // LeagueRewardUI.
        this.medalDisplay.text = "" + AchvManager.Instance.GetCount(AchvType.MedalsCount);
    }
}
