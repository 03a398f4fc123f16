/*
 * Tests DailyHolder on its own. Each test writes the last daily day, type, count, index and
 * finished flag to storage and builds a holder with the five quests DailyManager makes. It then
 * checks what the holder reports and saves back.
 */
using System;
using Xunit;

public class DailyTests : GameTest
{
    // The quests DailyManager builds.
    static DailyHolder Holder()
    {
        return new DailyHolder(
            new DailyBase(DailyEnum.Distance, "Drive 60 meters in single game", false, 60),
            new DailyBase(DailyEnum.DistanceSum, "Drive 200 meters in total", true, 200),
            new DailyBase(DailyEnum.ChangeLane, "Change lane 4 times in single game", false, 4),
            new DailyBase(DailyEnum.ChangeLaneSum, "Change lane 15 times in total", true, 15),
            new DailyBase(DailyEnum.GameCountSum, "Play 10 games", true, 10));
    }

    static DailyHolder Saved(int day, DailyEnum type, int count, int index, bool finished = false)
    {
        // Storage is written before the holder is built because the holder reads it when
        // constructed; a day other than Day starts a new quest.
        Storage.SetLastDailyDay(day);
        Storage.SetLastDailyType(type);
        Storage.SetLastDailyCount(count);
        Storage.SetLastDailyIndex(index);
        Storage.SetLastDailyFinished(finished);
        return Holder();
    }

    // The day number the holder keeps for today.
    static int Day { get { return (DateTime.Today - DateTime.MinValue).Days; } }

    static DailyHolder Today(DailyEnum type, int count, int index)
    {
        return Saved(Day, type, count, index);
    }

    [Fact]
    public void NewDay_PicksAnotherQuest_KeepsDayIndex()
    {
        int otherDay = Day - 1;
        // Repeated 20 times because the new quest may vary from one build to the next; each time
        // the old type is not kept, index 2 becomes 3, the count goes back to 0 and the finished
        // flag is cleared.
        for (int i = 0; i < 20; i++) {
            var holder = Saved(otherDay, DailyEnum.DistanceSum, 50, 2, true);
            Assert.NotEqual(DailyEnum.DistanceSum, Storage.GetLastDailyType());
            Assert.False(holder.IsFinishedTotay());
            Assert.Equal(3, holder.DailyIndex());
        }
        Assert.Equal(Day, Storage.GetLastDailyDay());
        Assert.Equal(0, Storage.GetLastDailyCount());
        Assert.False(Storage.GetLastDailyFinished());
    }

    [Fact]
    public void SameDay_ResumesQuestAndCount_OnlyItsTypeCounts()
    {
        var holder = Today(DailyEnum.ChangeLaneSum, 7, 1);
        // DistanceSum is not today's type and adds nothing; 7 + 7 = 14 stays under 15, and one
        // more reaches it and saves the finished flag.
        holder.IncCount(DailyEnum.DistanceSum, 100);
        holder.IncCount(DailyEnum.ChangeLaneSum, 7);
        Assert.False(holder.shouldGiveReward());
        holder.IncCount(DailyEnum.ChangeLaneSum, 1);
        Assert.True(holder.shouldGiveReward());
        Assert.True(Storage.GetLastDailyFinished());
    }

    [Fact]
    public void Reward_GivenOnceADay_AdvancesDayIndex()
    {
        var holder = Today(DailyEnum.ChangeLane, 0, 1);
        // 4 finishes ChangeLane; giving the reward moves index 1 to 2 and blocks a second reward
        // on the same day.
        holder.IncCount(DailyEnum.ChangeLane, 4);
        holder.SetRewardGiven();
        // A finished quest stays finished though the next game resets its count.
        holder.OnGameStart();
        holder.IncCount(DailyEnum.ChangeLane, 4);
        Assert.False(holder.shouldGiveReward());
        Assert.Equal(2, Storage.GetLastDailyIndex());
        Assert.True(Holder().IsFinishedTotay());
    }

    [Theory]
    [InlineData(0, DailyReward.Reward75)]
    [InlineData(4, DailyReward.RewardTank)]
    [InlineData(6, DailyReward.Reward200)]
    public void Reward_FollowsDayIndex(int index, DailyReward reward)
    {
        // Index 0 gives Reward75, index 4 RewardTank and index 6 Reward200; other indexes are not
        // checked here.
        Assert.Equal(reward, Today(DailyEnum.ChangeLane, 0, index).GetCurrentReward());
    }
}
