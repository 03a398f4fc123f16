/*
 * Shows the player's compact league view: a window of up to three ranking rows around the player,
 * with an up, down or no-change arrow beside the player's row, plus the challenge number and a
 * countdown refreshed about once a second. OnListUpdate receives the sorted scores and the
 * player's index, and OnTimeStampUpdate sets the timestamp the converter counts from. Update polls
 * the converter and reports a zero score to LeagueManager once per overdue timestamp; the next
 * OnTimeStampUpdate clears that flag. Start creates the converter, so it must run before
 * OnTimeStampUpdate.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeagueDataUI : MonoBehaviour
{
    public Text placeText;
    public Text timeText;
    public Text timeLeftText;
    public Text dayNumText;
    public Text listDayNumText;


    public RectTransform indicatorRoot;
    public GameObject upIndicator;
    public GameObject downIndicator;
    public GameObject noChangeIndicator;


    private TimeConverter timeConverter;
    private bool reportedTsOverdue;

    public LeagueListItem[] miniLeagueList;

    private float lastUpdate;

    // Use this for initialization
    void Start()
    {
        timeConverter = new TimeConverter();
        reportedTsOverdue = false;
    }

    /// <summary>
    /// Shows exactly one arrow for 1, -1 or 0, and hides all three for any other value. It then
    /// moves the arrow's root to the chosen row's y position and keeps its x.
    /// </summary>
    private void SetIndicator(int itemIndex, int upDown)
    {
        upIndicator.SetActive(upDown == 1);
        downIndicator.SetActive(upDown == -1);
        noChangeIndicator.SetActive(upDown == 0);

        Vector2 pos = this.indicatorRoot.anchoredPosition;
        pos.y = this.miniLeagueList[itemIndex].GetComponent<RectTransform>().anchoredPosition.y;
        indicatorRoot.anchoredPosition = pos;
    }

    private void SetItemData(
        int itemIndex,
        int place,         // Zero based place
        string name,
        int score,
        bool isPlayer)
    {
        LeagueListItem item = this.miniLeagueList[itemIndex];
        item.SetData(place + 1, score, name, isPlayer);
        item.SetVisible(true);
    }

    /// <summary>
    /// Starts at index 1, so this loop leaves the first row's visibility unchanged.
    /// </summary>
    private void HideListItems()
    {
        for (int i=1; i < this.miniLeagueList.Length; i++)
        {
            this.miniLeagueList[i].SetVisible(false);
        }
    }


    public void OnListUpdate(int playerIndex, int updownStatus, List<ScoreName> scoreList)
    {
        // The first place is reserved to indicate animation direction.
        // Top place does not need to be shown. Player should always
        // be the second elemet in the list.
        int listMin = Mathf.Max(playerIndex - 1, 0);
        // Example: playerIndex 5 with 10 scores gives listMin 4 and max 7, so the rows show places
        // 5, 6 and 7 with the player second. If playerIndex is 0, the player is on the first row.
        // If playerIndex is -1, no row matches and the arrow is not moved.
        int max = Mathf.Min(listMin + 3, scoreList.Count);

        int itemIndex = 0;

        this.HideListItems();

        for (int I = listMin; I < max; I++)
        {

            ScoreName score = scoreList[I];
            SetItemData(itemIndex, I, score.userName, score.score, playerIndex == I);
            if (playerIndex == I)
            {
                SetIndicator(itemIndex, updownStatus);
            }
            itemIndex++;
        }
    }

    public void OnTimeStampUpdate(long timeStamp)
    {
        reportedTsOverdue = false;
        timeConverter.setTimeStamp(timeStamp);
        // The same text goes to both day labels, so they always match.
        string dayNum = "# " + timeConverter.ChallengeNumber();
        dayNumText.text = dayNum;
        listDayNumText.text = dayNum;
        timeLeftText.text = timeConverter.TimeLeft();
    }


	// Update is called once per frame
	void Update () {
        // lastUpdate starts at 0, so the first refresh happens once game time passes one second,
        // and later refreshes follow at roughly one-second intervals.
        if (this.lastUpdate + 1 < Time.time)
        {
            string timeLeft = timeConverter.TimeLeft();
            timeLeftText.text = timeLeft;
            lastUpdate = Time.time;
            // The flag limits the zero-score report to once per overdue stamp until a new
            // timestamp arrives.
            if (timeConverter.stampOverdue && !this.reportedTsOverdue)
            {
                LeagueManager.Instance.ReportGame(0);
                reportedTsOverdue = true;
            }
        }
	}
}
