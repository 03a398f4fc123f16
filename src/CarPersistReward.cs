/*
 * Cumulative, persisted counter whose unlock grants the store item named by the tier id and logs
 * an analytics event, without reporting to the social platform.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;

public class CarPersistReward : PersistAchv
{
    public CarPersistReward(AchvType achvType, Action<string, int> save, Func<string, int> load, params AchvData[] achvDataArr) : base(achvType, save, load, achvDataArr)
    {
    }

    protected override void UnlockAchv()
    {
        Debug.Log("Unlocking Reward" + achvType + " " + curIndex + " / " + maxIndex);
        MySoomla.Store.StoreInventory.GiveItem(achvDataArr[curIndex].id, 1);
        string eventName = "BuyCar";
        var eventDic = new System.Collections.Generic.Dictionary<string, object>();
        eventDic.Add("CarName", achvDataArr[curIndex].id);
        eventDic.Add("Currency", achvType.ToString());
        Analytics.CustomEvent(eventName, eventDic);
        // Advancing and saving the index here keeps the same item from being granted again after a
        // reload.
        curIndex++;
        if (hasAchvLeft())
            achvCount = achvDataArr[curIndex].count;
        SaveKey(indexId, curIndex);
    }
}
