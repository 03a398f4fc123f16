/*
 * Tracks one tiered achievement by comparing a counter against the current tier's threshold. Each
 * unlock reports that tier to the social platform, moves on to the next tier and saves the new
 * tier index through the injected save delegate. The tier index is read back at construction
 * through the load delegate. Subclasses decide whether the counter persists or resets each game.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public abstract class AchvBase
{
    protected AchvData[] achvDataArr;
    protected string id;

    protected int curIndex;
    protected int maxIndex;

    protected int achvCount;
    protected int count;

    protected Action<string, int> SaveKey;
    protected Func<string, int> LoadKey;

    protected string indexId;
    protected string countId;

    protected AchvType achvType;

    public AchvBase(AchvType achvType, Action<string, int> save, Func<string, int> load, params AchvData[] achvDataArr)
    {
        this.achvDataArr = achvDataArr;
        this.maxIndex = achvDataArr.Length;
        id = "Achv_" + achvType.ToString();

        this.achvType = achvType;
        LoadKey = load;
        SaveKey = save;
        indexId = id + "_curIndex";
        countId = id + "_count";

        // LoadData is virtual and is called from this constructor, so the delegates and key names
        // must already be set. Subclass overrides run before their own constructor bodies.
        LoadData();
    }

    public AchvType GetAchvType()
    {
        return achvType;
    }

    public virtual void OnGameStart() { }
    public virtual void OnGameEnd() { }

    protected virtual void LoadData()
    {
        curIndex = LoadKey(indexId);
        if (hasAchvLeft())
            achvCount = achvDataArr[curIndex].count;
    }

    public virtual void IncAchv(int amount = 1)
    {
        if (hasAchvLeft())
        {
            count += amount;
            // Only one tier unlocks per call, and count is never reset on unlock. With thresholds
            // 1, 5, 10, count 0 and amount 6, tier 0 unlocks and the threshold becomes 5, but tier
            // 1 waits for the next call.
            if (count >= achvCount)
            {
                UnlockAchv();
            }
        }
    }

    public void TryUnlockAchv(int tryCount)
    {
        if (hasAchvLeft() && tryCount >= achvCount)
            UnlockAchv();
    }

    protected bool hasAchvLeft()
    {
        return curIndex < maxIndex;
    }

    protected virtual void UnlockAchv()
    {
        Debug.Log("Unlocking achivement" + achvType + " " + curIndex + " / " + maxIndex);
        Social.ReportProgress(achvDataArr[curIndex].id, 100.0f, (bool success) => { });
        curIndex++;
        if (hasAchvLeft())
            achvCount = achvDataArr[curIndex].count;
        SaveKey(indexId, curIndex);
    }

    public int CurrentCount()
    {
        return count;
    }
}

public struct AchvData
{
    public string id;
    public string carId;
    public int count;

    public AchvData(string id, int count, string carId = "")
    {
        this.id = id;
        this.count = count;
        this.carId = carId;
    }
}
