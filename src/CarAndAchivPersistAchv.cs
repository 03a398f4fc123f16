/*
 * Tiered achievement whose unlock grants the car item named by the tier's carId, logs a BuyCar
 * analytics event and then reports the achievement as the base does. Its count is loaded at
 * construction and written to storage after every increment and at game end.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;

public class CarAndAchivPersistAchv : AchvBase, ISaveAchvData
{
    public CarAndAchivPersistAchv(AchvType achvType, Action<string, int> save, Func<string, int> load, params AchvData[] achvDataArr) : base(achvType, save, load, achvDataArr)
    {
    }

    protected override void UnlockAchv()
    {
        Debug.Log("Unlocking Reward" + achvType + " " + curIndex + " / " + maxIndex);
        MySoomla.Store.StoreInventory.GiveItem(achvDataArr[curIndex].carId, 1);
        string eventName = "BuyCar";
        var eventDic = new System.Collections.Generic.Dictionary<string, object>();
        eventDic.Add("CarName", achvDataArr[curIndex].carId);
        eventDic.Add("Currency", achvType.ToString());
        Analytics.CustomEvent(eventName, eventDic);
        // The grant and the event read curIndex before base.UnlockAchv advances it.
        base.UnlockAchv();
    }

    public override void IncAchv(int amount = 1)
    {
        base.IncAchv(amount);
        SaveKey(countId, count);
    }

    public override void OnGameEnd()
    {
        base.OnGameEnd();
        SaveKey(countId, count);
    }

    protected override void LoadData()
    {
        base.LoadData();
        count = LoadKey(countId);
    }

    public void SaveData()
    {
        SaveKey(countId, count);
    }
}
