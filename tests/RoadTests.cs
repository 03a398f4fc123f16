/*
 * Checks three road parts: the random lane pattern, the maintainer that moves a lane's end car to
 * the other end as the player advances, and the mission chain with its billboard. Lane and
 * Missions build only the objects each test needs, then fire the events that start them.
 */
using System.Collections.Generic;
using System.Linq;
using MySoomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoadTests : GameTest
{
    [Fact]
    public void Pattern_ThirdRowFillsLanesTheFirstTwoLeftOpen()
    {
        // The pattern is random, so the rules are checked over 300 fresh generators.
        for (int i = 0; i < 300; i++) {
            var pattern = new RandomPattern();
            int a = pattern.GenerateRandom(), b = pattern.GenerateRandom(), c = pattern.GenerateRandom();
            // Each value is a three-bit lane mask. The range 1 to 6 means never no lane and never
            // all three.
            Assert.All(new[] { a, b, c }, v => Assert.InRange(v, 1, 6));
            // Lanes 011 and 110 never follow each other.
            Assert.False(a == 3 && b == 6 || a == 6 && b == 3);
            // When the first two rows leave lanes open, the third is exactly those lanes: a=1
            // (001) and b=2 (010) give c=4 (100).
            if ((a | b) != 7)
                Assert.Equal(7 & ~(a | b), c);
            else {
                // No lane left open: a new pair starts with c.
                int d = pattern.GenerateRandom(), e = pattern.GenerateRandom();
                if ((c | d) != 7)
                    Assert.Equal(7 & ~(c | d), e);
            }
        }
    }

    static CarLaneCreator Lane()
    {
        // The object is built inactive so the repository's prefab and weights are set before its
        // components wake. 100 is the weight of the only car type.
        var go = Inactive("lane");
        var repo = go.AddComponent<CarRepository>();
        repo.carTypes = new[] { CarPrefab("car") };
        repo.carProbabilities = new[] { 100 };
        var lane = go.AddComponent<CarLaneCreator>();
        go.AddComponent<DistanceMaintainer>();
        go.SetActive(true);
        // The player-car event lays out the lane's cars, and forty engine steps let them settle.
        lane.OnPlayerCarCreate(new RebornStruct(false, Vector3.zero));
        for (int i = 0; i < 40; i++)
            EngineLoop.Step();
        return lane;
    }

    static List<GameObject> Cars()
    {
        // The lane's cars are sorted by x, rearmost first.
        return EngineLoop.SceneObjects().Where(g => g.name == "car(Clone)").OrderBy(g => g.transform.position.x).ToList();
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Maintainer_MovesFarEndCarToOtherEnd(bool toFront)
    {
        Lane();
        var cars = Cars();
        var before = cars.ToDictionary(c => c, c => c.transform.position.x);
        GameObject rear = cars[0], front = cars[cars.Count - 1];
        // The player at one end car leaves the other end more than distance + margin away.
        EventManager.TriggerMoveEvent(before[toFront ? front : rear]);
        GameObject moved = toFront ? rear : front, end = toFront ? front : rear;
        float gap = Mathf.Abs(moved.transform.position.x - before[end]);
        // The moved car lands 5.5 to 7 units from the old end car.
        Assert.InRange(gap, 5.5f, 7f);
        Assert.Equal(moved, toFront ? Cars().Last() : Cars().First());
        // Exactly one car moved, and it is now the new end on the far side.
        Assert.Single(cars, c => c.transform.position.x != before[c]);
    }

    [Fact]
    public void Maintainer_StopEndsIt()
    {
        // After Stop, a move event leaves every car where it was.
        Lane().GetComponent<DistanceMaintainer>().Stop();
        var cars = Cars();
        var before = cars.Select(c => c.transform.position.x).ToList();
        EventManager.TriggerMoveEvent(before.Last());
        Assert.Equal(before, cars.Select(c => c.transform.position.x));
    }

    static Bilboard Missions(int done)
    {
        InitStore();
        new GameObject("achv").AddComponent<AchvManager>();
        // Town 0 with a given count of done missions; the two missions pay 10 and 20.
        Storage.SetCurTownInd(0);
        Storage.SetCurMissionInTown(0, done);
        var road = new GameObject("road");
        road.AddComponent<TownManager>().towns = new[] { new TownManager.Town {
            missions = new[] { new Mission { Disc = "A", reward = 10 }, new Mission { Disc = "B", reward = 20 } } } };
        road.AddComponent<MissionManager>();
        var board = new GameObject("board").AddComponent<Bilboard>();
        board.missionText = new GameObject("text").AddComponent<Text>();
        board.rewardText = new GameObject("reward").AddComponent<Text>();
        // The player-car event lets the managers and the board read the stored progress.
        EventManager.TriggerEvent(Events.PlayerCarCreate, new RebornStruct(true, Vector3.zero));
        return board;
    }

    [Fact]
    public void Mission_DoneTriggerDoesNothing_LastLeavesNoReward()
    {
        var board = Missions(1);
        // Mission 0 is already done, so its trigger gives no coins and no progress.
        EventManager.TriggerEvent(Events.MissionTrigger, 0);
        Assert.Equal(0, StoreInventory.GetItemBalance(Coins));
        Assert.Equal(1, Storage.GetCurMissionInTown(0));
        // Mission 1 is the last. It pays 20 and sets progress to 2, past the end, so the board is
        // blank and its reward hidden.
        EventManager.TriggerEvent(Events.MissionTrigger, 1);
        Assert.Equal(20, StoreInventory.GetItemBalance(Coins));
        Assert.Equal(2, Storage.GetCurMissionInTown(0));
        Assert.Equal("", board.missionText.text);
        Assert.False(board.rewardText.gameObject.activeSelf);
    }
}
