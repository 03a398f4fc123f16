/*
 * Per-game counter whose unlock grants the store item named by the tier id and logs an analytics
 * event instead of reporting to the social platform.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;

public class CarOnePlayAchv : OnePlayAchv
{
    public CarOnePlayAchv(AchvType achvType, Action<string, int> save, Func<string, int> load, params AchvData[] achvDataArr) : base(achvType, save, load, achvDataArr)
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
        curIndex++;
        if (hasAchvLeft())
            achvCount = achvDataArr[curIndex].count;
        // Only the tier index is saved, so each tier's item is granted once across sessions even
        // though the count restarts every game.
        SaveKey(indexId, curIndex);
    }
}
