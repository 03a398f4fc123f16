/*
 * Turns a ranking dictionary keyed by user id into a list of ScoreName sorted by descending score,
 * and tracks where the configured user sits in it. UpdateList stores the dictionary, builds each
 * entry through ExtractScoreName, sorts the list, records the player's old and new index, and then
 * drops the dictionary again. ExtractScoreName therefore only works while UpdateList is running;
 * at any other time newRankingData is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeagueList
{

    private Dictionary<string, object> newRankingData;

    // New list to store the object for the Score Screen.
    private List<ScoreName> scoreBoard;

    /// <summary>
    /// Compares y to x, so higher scores come first; List.Sort gives tied scores no fixed order.
    /// </summary>
    private Comparison<ScoreName> scoreSorter = delegate (ScoreName x, ScoreName y)
    {
        return y.score.CompareTo(x.score);
    };

    // Current userId and index in the list.
    private string userId;

    /// <summary>
    /// Starts at 1, so the first update's change status is measured against index 1.
    /// </summary>
    private int curPlayerIndex = 1;

    private int lastPlayerIndex = -1;
    private int changeIndexStatus;

    private string scoreKey;

    public LeagueList(string userId, string scoreKey)
    {
        this.userId = userId;
        this.scoreKey = scoreKey;
        this.scoreBoard = new List<ScoreName>();
    }

    public ScoreName ExtractScoreName(string key)
    {
        string name = string.Empty;
        var d = (Dictionary<string, object>)(this.newRankingData[key]);
        if (d.ContainsKey("name"))
        {
            name = d["name"].ToString();
        }
       
        // A missing "name" gives an empty name. The score is read under scoreKey and parsed from
        // its string form.
        return new ScoreName(name, key, int.Parse(d[this.scoreKey].ToString()));
    }

    public void UpdateList(Dictionary<string, object> newRankingData)
    {
        this.newRankingData = newRankingData;

        scoreBoard.Clear();
        foreach (string key in newRankingData.Keys)
        {
            scoreBoard.Add(ExtractScoreName(key));
        }
        
        scoreBoard.Sort(scoreSorter);
        SetPlayerIndex();
        this.newRankingData = null;
    }

    private void SetPlayerIndex()
    {
        this.lastPlayerIndex = this.curPlayerIndex;
        this.curPlayerIndex = scoreBoard.FindIndex(m => m.userId == userId);
        // Example: moving from index 5 to 3 gives 1 (up), from 3 to 5 gives -1, and no move gives
        // 0. If the user is absent, FindIndex returns -1.
        this.changeIndexStatus = lastPlayerIndex.CompareTo(this.curPlayerIndex);
    }

    public int GetPlayerIndex()
    {
        return this.curPlayerIndex;
    }

    public int GetChangeIndexStatus()
    {
        return this.changeIndexStatus;
    }

    /// <summary>
    /// Returns the live list, which the next UpdateList clears and refills.
    /// </summary>
    public List<ScoreName> GetList()
    {
        return this.scoreBoard;
    }

    public override string ToString()
    {
        string scoreStr = "<LeagueList>: [ ";
        if (scoreBoard != null)
        {
            foreach (ScoreName entry in scoreBoard)
            {
                scoreStr += entry.userId + ":" + entry.score + ", ";
            }
        }
        
        scoreStr += "]";
        return scoreStr;
    }
}
