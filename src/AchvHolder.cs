/*
 * Keys each achievement by its type and forwards calls to it. A type registered twice keeps the
 * last one, and any call for an unregistered type throws from the dictionary lookup.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class AchvHolder
{
    private Dictionary<AchvType, AchvBase> achvDict;

    public AchvHolder(params AchvBase[] achvArr)
    {
        achvDict = new Dictionary<AchvType, AchvBase>();
        for (int a = 0; a < achvArr.Length; a++)
        {
            achvDict[achvArr[a].GetAchvType()] = achvArr[a];
        }
    }

    public void UnlockAchv(AchvType achv, int count)
    {
        achvDict[achv].TryUnlockAchv(count);
    }

    public void IncAchv(AchvType achv, int amount = 1)
    {
        achvDict[achv].IncAchv(amount);
    }

    public void RunOnGameStart()
    {
        foreach (AchvBase achv in achvDict.Values)
            achv.OnGameStart();
    }

    public void RunOnGameEnd()
    {
        foreach (AchvBase achv in achvDict.Values)
            achv.OnGameEnd();
    }

    public int GetCount(AchvType achv)
    {
        return achvDict[achv].CurrentCount();
    }

    /// <summary>
    /// Lazily yields only the achievements that implement ISaveAchvData, so per-game ones are
    /// skipped.
    /// </summary>
    public IEnumerable<ISaveAchvData> GetPersistAchievents()
    {
        foreach (var achv in achvDict)
            if (achv.Value as ISaveAchvData != null)
                yield return achv.Value as ISaveAchvData;
    }

    public void GiveExtraAchiv(AchvType achv)
    {
        // Adding zero only re-checks the current threshold against the stored count, and it lets
        // subclasses run their save step.
        achvDict[achv].IncAchv(0);
    }
}
