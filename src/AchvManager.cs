/*
 * Builds the game's achievement set once in Awake and exposes it through a static instance that
 * forwards every public call to the holder. Each achievement gets the storage provider's save and
 * load functions plus its tier list. While the component is enabled, store purchase events feed
 * the BuyCar achievement.
 */
using System;
using System.Collections.Generic;
using MySoomla.Store;
using UnityEngine;
using UnityEngine.Purchasing;

public class AchvManager : MonoBehaviour
{
    [HideInInspector]
    public static AchvManager Instance;

    private AchvHolder achvHolder;

    private void Awake()
    {
        // Instance is set and the holder is built in Awake, which Unity runs before OnEnable on
        // the same object, so purchase events never arrive before achvHolder exists.
        Instance = this;
        InitAchv();
    }

    /// <summary>
    /// Each car bought, with coins or for an ad, counts one toward BuyCar.
    /// </summary>
    private void OnEnable()
    {
        StoreEvents.OnItemPurchased += OnItemPurchased;
    }

    private void OnDisable()
    {
        StoreEvents.OnItemPurchased -= OnItemPurchased;
    }

    private void OnItemPurchased(PurchasableVirtualItem item, string payload)
    {
        // Any purchased item adds one here, because the handler does not inspect the item or the
        // payload.
        IncAchv(AchvType.BuyCar);
    }

    private void InitAchv()
    {
        Action<string, int> save = StorageProvider.SaveKey;
        Func<string, int> load = StorageProvider.LoadKey;

        // These are persistent counters. With tiers 1, 5 and 10, five purchases in total across
        // sessions reach the second tier.
        var BuyCarPersist = new PersistAchv(AchvType.BuyCar, save, load,
              new AchvData("ACHIEVEMENT_ID_01", 1),
              new AchvData("ACHIEVEMENT_ID_02", 5),
              new AchvData("ACHIEVEMENT_ID_03", 10));
        var MissionsPersist = new PersistAchv(AchvType.Missions, save, load,
              new AchvData("ACHIEVEMENT_ID_04", 1),
              new AchvData("ACHIEVEMENT_ID_05", 5),
              new AchvData("ACHIEVEMENT_ID_06", 10));
        var GamesPlayedPersist = new PersistAchv(AchvType.GameCount, save, load,
              new AchvData("ACHIEVEMENT_ID_07", 10),
              new AchvData("ACHIEVEMENT_ID_08", 50),
              new AchvData("ACHIEVEMENT_ID_09", 500));
        // ChangeLane resets each game, so tiers 1 and 5 must be reached in a single play.
        // ChangeLaneSum keeps its total and unlocks at 100.
        var ChangeLanePlaySession = new OnePlayAchv(AchvType.ChangeLane, save, load,
              new AchvData("ACHIEVEMENT_ID_10", 1),
              new AchvData("ACHIEVEMENT_ID_11", 5));
        var ChangeLaneSum = new PersistAchv(AchvType.ChangeLaneSum, save, load,
              new AchvData("ACHIEVEMENT_ID_12", 100));
        var DistanceCover = new OnePlayAchv(AchvType.Distance, save, load,
              new AchvData("ACHIEVEMENT_ID_13", 100),
              new AchvData("ACHIEVEMENT_ID_14", 200),
              new AchvData("ACHIEVEMENT_ID_15", 500));

        // For the car reward types, the AchvData id is the store item that gets granted.
        // DistanceSumReward keeps its distance across games, while the two below must reach 500
        // and 7 within one game.
        var DistanceSumReward = new CarPersistReward(AchvType.DistanceSumReward, save, load,
              new AchvData("Track_MIB_id", 2500));

        var DistanceReward = new CarOnePlayAchv(AchvType.DistanceReward, save, load,
              new AchvData("redcar2_id", 500));
        var ChangeLaneReward = new CarOnePlayAchv(AchvType.ChangeLaneReward, save, load,
              new AchvData("Car_orange_id", 7));
        // Each medals tier grants the car given as its third argument and reports its achievement.
        // After the fourth tier at 15, the threshold becomes 1000000.
        var MedalsCountReward = new CarAndAchivPersistAchv(AchvType.MedalsCount, save, load,
              new AchvData("ACHIEVEMENT_ID_16", 1, "katafalk_id"),
              new AchvData("ACHIEVEMENT_ID_17", 5, "hammer_id"),
              new AchvData("ACHIEVEMENT_ID_18", 10, "formula_id"),
              new AchvData("ACHIEVEMENT_ID_19", 15, "Tank_id"),
              new AchvData("ACHIEVEMENT_ID_19", 1000000, "Tank_id"));

        achvHolder = new AchvHolder(
            BuyCarPersist, MissionsPersist, GamesPlayedPersist,
            ChangeLanePlaySession, ChangeLaneSum, DistanceCover, DistanceSumReward,
            DistanceReward, ChangeLaneReward, MedalsCountReward);
    }

    public void UnlockAchv(AchvType achv, int count)
    {
        achvHolder.UnlockAchv(achv, count);
    }

    public void IncAchv(AchvType achv, int amount = 1)
    {
        achvHolder.IncAchv(achv, amount);
    }

    public void RunOnGameStart()
    {
        achvHolder.RunOnGameStart();
    }

    public void RunOnGameEnd()
    {
        achvHolder.RunOnGameEnd();
    }

    public int GetCount(AchvType achv)
    {
        return achvHolder.GetCount(achv);
    }

    public IEnumerable<ISaveAchvData> GetPersistAchievents()
    {
        return achvHolder.GetPersistAchievents();
    }

    /// <summary>
    /// Re-checks the MedalsCount threshold without adding progress, and this also saves its stored
    /// count.
    /// </summary>
    public void GiveExtraAchiv()
    {
        achvHolder.GiveExtraAchiv(AchvType.MedalsCount);
    }
}
