/*
 * Finds rewards in a snapshot keyed by reward id that have not been seen before. Each seen id is
 * stored as a bool in StorageProvider, backed by an in-memory cache. On the first Update, while
 * the Local_Reward_Cache flag is unset, every present reward is marked seen without notice, except
 * that the newest one is announced if it is 0 to 3 days old. Later updates announce each unseen
 * key once through the callback, with its coins, medals and place.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LeagueRewards
{
    private Action<int, int, int> OnNewReward;

    public LeagueRewards(Action<int, int, int> OnNewReward)
    {
        this.OnNewReward = OnNewReward;
        this.rewardCache = new Dictionary<string, bool>();
    }

    private static string hasLocalRewardCache = "Local_Reward_Cache";

    private Dictionary<string, bool> rewardCache;

    public void Update(Dictionary<string, object> snap)
    {
        // Running this first means the later loop finds every existing key already saved, so older
        // rewards are not all announced on first launch.
        if (!StorageProvider.GetBool(hasLocalRewardCache))
        {
            SaveToLocalCache(snap);
            StorageProvider.SetBool(hasLocalRewardCache, true);
        }
        foreach (var key in snap.Keys)
        {
            if (!hasSavedRewad(key))
            {
                Debug.LogFormat("League:: New reward, key {0}", key);
                SaveReward(key);
                Debug.Log(snap[key].GetType());
                NotifyNewReward((Dictionary<string, object>)snap[key]);
            }
        }
    }

    private void SaveToLocalCache(Dictionary<string, object> snap)
    {
        // Starts with timestamp 0, so if no unsaved reward is found, nothing is announced.
        Tuple<string, long> lastStamp = new Tuple<string, long>(string.Empty, 0);
        foreach (var key in snap.Keys)
        {
            if (hasSavedRewad(key))
            {
                continue;
            }
            Debug.LogFormat("League:: Saving reward to local, key {0}", key);
            SaveReward(key);
            lastStamp = GetMaxTimestamp((Dictionary<string, object>)snap[key], key, lastStamp);
        }
        // Show most recent reward dialog, if applicable.
        int daysPassed = TimeConverter.DaysPassed(lastStamp.Item2);
        Debug.Log("League:: Days from last reward: " + daysPassed);
        // Example: if the newest unsaved reward is 2 days old by TimeConverter.DaysPassed, it is
        // announced; at 4 days, or a negative value, it is not.
        if (lastStamp.Item2 != 0 && daysPassed <= 3 && daysPassed >= 0)
        {
            NotifyNewReward((Dictionary<string, object>)snap[lastStamp.Item1]);
        }
    }

    private Tuple<string, long> GetMaxTimestamp(Dictionary<string, object> reward, string newKey, Tuple<string, long> lastStamp)
    {
        // Unboxing requires the stored value to be a boxed long; any other numeric type throws
        // InvalidCastException.
        long rewardTimestamp = (long)reward["timestamp"];
        if ( rewardTimestamp > lastStamp.Item2)
        {
            return new Tuple<string, long>(newKey, rewardTimestamp);
        }
        return lastStamp;
    }

    /// <summary>
    /// Checks the cache first, then storage. The storage result is cached even when false, so each
    /// id reads storage at most once until it is saved.
    /// </summary>
    private bool hasSavedRewad(string id)
    { 
        if (rewardCache.ContainsKey(id))
        {
            return rewardCache[id];
        }
        var savedInStorage = StorageProvider.GetBool(id);
        rewardCache[id] = savedInStorage;
        return savedInStorage;
    }

    private void SaveReward(string id)
     {       
        // Writes both the cache and storage, so later lookups skip storage and the id survives
        // restarts.
        rewardCache[id] = true;
        StorageProvider.SetBool(id, true);
     }

    private void NotifyNewReward(Dictionary<string, object> rewardDict)
    {
        // The key has already been saved before this check, so a reward dropped here is not
        // retried.
        if (!rewardDict.ContainsKey("coins") || !rewardDict.ContainsKey("medals"))
        {
            Debug.Log("Error:Malformed reward dict!");
            return;
        }
        Debug.Log("Notify new Reward");
        // Exctract reward fields and report.
        Debug.Log(rewardDict["coins"].ToString());
        Debug.Log(rewardDict["coins"].GetType());
        // Each field must be a boxed long to unbox; the values are narrowed to int only when the
        // callback is invoked.
        long coins = (long)rewardDict["coins"];
        long medals = (long)rewardDict["medals"];
        long place = (long)rewardDict["place"];

        Debug.LogFormat("League:: New reward, coins: {0}, medals: {1}, place: {2}", coins, medals, place);

        // With no callback, the reward is still marked seen but nobody is told.
        if (OnNewReward != null)
        {
            OnNewReward((int)coins, (int)medals, (int)place);
        }
    }
}
