/*
 * Keeps the count across sessions. It is loaded at construction and saved at game end or through
 * SaveData, which also saves the tier index.
 */
using System;
using UnityEngine.SocialPlatforms;

public class PersistAchv : AchvBase, ISaveAchvData
{
    public PersistAchv(AchvType achvType, Action<string, int> save, Func<string, int> load, params AchvData[] achvDataArr):
        base(achvType, save, load, achvDataArr)
    {
    }

    public void SaveData()
    {
        SaveKey(countId, count);
        SaveKey(indexId, curIndex);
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
}
