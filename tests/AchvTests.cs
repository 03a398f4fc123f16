/*
 * Drives the achievement classes and AchvManager directly and checks what they persist through
 * StorageProvider, what they grant in StoreInventory and which ids they print as Social progress
 * lines. Each achievement gets the shared Save and Load delegates. A second instance built with
 * the same type therefore reads the tier and count the first one saved, and the tests use that
 * second instance as a later game.
 */
using System;
using System.Linq;
using MySoomla.Store;
using UnityEngine;
using Xunit;

public class AchvTests : GameTest
{
    static readonly Action<string, int> Save = StorageProvider.SaveKey;
    static readonly Func<string, int> Load = StorageProvider.LoadKey;

    static PersistAchv BuyCar()
    {
        return new PersistAchv(AchvType.BuyCar, Save, Load, new AchvData("A1", 1), new AchvData("A2", 5), new AchvData("A3", 10));
    }

    static OnePlayAchv ChangeLane()
    {
        return new OnePlayAchv(AchvType.ChangeLane, Save, Load, new AchvData("L1", 1), new AchvData("L2", 5));
    }

    /// <summary>
    /// Reads the tier persisted under Achv_&lt;type&gt;_curIndex, e.g. Achv_BuyCar_curIndex; the
    /// count is kept under Achv_&lt;type&gt;_count.
    /// </summary>
    static int Tier(AchvType type)
    {
        return StorageProvider.GetInt("Achv_" + type + "_curIndex");
    }

    /// <summary>The achievements reported, read off the printed `Social:` lines.</summary>
    static string[] Reported()
    {
        // Keeps each log line that starts with Social: progress and takes the text after its last
        // space, which is the reported achievement id.
        return log.ToString().Split('\n').Where(l => l.StartsWith("Social: progress")).Select(l => l.Substring(l.LastIndexOf(' ') + 1)).ToArray();
    }

    [Fact]
    public void Tiers_AreCumulative_OneUnlockPerCall()
    {
        var achv = BuyCar();
        // 10 passes all three thresholds (1, 5, 10), yet only the first tier unlocks; each later
        // call, even one adding 0, unlocks one more tier, reaching 3.
        achv.IncAchv(10);
        Assert.Equal(1, Tier(AchvType.BuyCar));
        Assert.Equal(new[] { "A1" }, Reported());
        achv.IncAchv(0);
        achv.IncAchv(0);
        Assert.Equal(3, Tier(AchvType.BuyCar));
        Assert.Contains("A3", Reported());
    }

    [Fact]
    public void TryUnlock_ComparesWithCurrentTierOnly()
    {
        var achv = new OnePlayAchv(AchvType.Distance, Save, Load, new AchvData("D1", 100), new AchvData("D2", 200));
        // 150 passes D1 at 100; the repeated 150 is compared only with D2's 200, so the tier stays
        // at 1 until 200 arrives.
        achv.TryUnlockAchv(150);
        achv.TryUnlockAchv(150);
        Assert.Equal(1, Tier(AchvType.Distance));
        achv.TryUnlockAchv(200);
        Assert.Equal(2, Tier(AchvType.Distance));
        Assert.Equal(0, achv.CurrentCount());
    }

    [Fact]
    public void OnePlay_CountRestartsEachGame_TierPersists()
    {
        var achv = ChangeLane();
        // The game start clears this 4, so the second 4 stays below L2's 5; a new instance resumes
        // at tier 1 and unlocks L2 with 5 in one go.
        achv.IncAchv(4);
        achv.OnGameStart();
        achv.IncAchv(4);
        Assert.Equal(1, Tier(AchvType.ChangeLane));
        ChangeLane().IncAchv(5);
        Assert.Equal(2, Tier(AchvType.ChangeLane));
    }

    [Fact]
    public void Persist_CountSavedAtGameEndAddsUpAcrossRuns()
    {
        var achv = BuyCar();
        achv.IncAchv(3);
        // Game end saves the 3; the new instance adds 2 to it, reaching A2's 5.
        achv.OnGameEnd();
        BuyCar().IncAchv(2);
        Assert.Equal(2, Tier(AchvType.BuyCar));
    }

    [Fact]
    public void CarOnePlay_GrantsItemOnce_ReportsNothing()
    {
        InitStore();
        // Both instances pass 500 with 600, yet the car is granted once, because the first
        // instance persisted the unlocked tier.
        for (int i = 0; i < 2; i++)
            new CarOnePlayAchv(AchvType.DistanceReward, Save, Load, new AchvData("redcar2_id", 500)).TryUnlockAchv(600);
        Assert.Equal(1, StoreInventory.GetItemBalance("redcar2_id"));
        Assert.Empty(Reported());
    }

    [Fact]
    public void CarPersist_GrantsWhenCountAddsUpOverGames()
    {
        InitStore();
        var reward = new CarPersistReward(AchvType.DistanceSumReward, Save, Load, new AchvData("Track_MIB_id", 2500));
        reward.IncAchv(1500);
        reward.OnGameEnd();
        new CarPersistReward(AchvType.DistanceSumReward, Save, Load, new AchvData("Track_MIB_id", 2500)).IncAchv(1000);
        Assert.Equal(1, StoreInventory.GetItemBalance("Track_MIB_id"));
        Assert.Empty(Reported());
    }

    [Fact]
    public void Medals_GrantCarAndReport_ExtraCheckUnlocksNextTier()
    {
        InitStore();
        var achv = new GameObject("achv").AddComponent<AchvManager>();
        achv.IncAchv(AchvType.MedalsCount, 20);
        Assert.Equal(1, StoreInventory.GetItemBalance("katafalk_id"));
        Assert.Equal(0, StoreInventory.GetItemBalance("hammer_id"));
        Assert.Equal(new[] { "ACHIEVEMENT_ID_16" }, Reported());
        // The count is saved on every increment, not only at game end.
        Assert.Equal(20, StorageProvider.GetInt("Achv_MedalsCount_count"));
        achv.GiveExtraAchiv();
        Assert.Equal(1, StoreInventory.GetItemBalance("hammer_id"));
        Assert.Contains("ACHIEVEMENT_ID_17", Reported());
    }

    [Fact]
    public void Manager_GameStartResetsOnePlayCountsOnly()
    {
        var achv = new GameObject("achv").AddComponent<AchvManager>();
        achv.IncAchv(AchvType.ChangeLane, 3);
        achv.IncAchv(AchvType.ChangeLaneSum, 3);
        achv.RunOnGameStart();
        Assert.Equal(0, achv.GetCount(AchvType.ChangeLane));
        Assert.Equal(3, achv.GetCount(AchvType.ChangeLaneSum));
        Assert.Equal(6, achv.GetPersistAchievents().Count());
    }
}
