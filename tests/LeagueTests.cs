/*
 * Unit tests for LeagueList's ranking and change status and for LeagueRewards, which grants each
 * reward key once. No engine or database is involved. Each test gets fresh prefs from GameTest,
 * and the last test needs a second LeagueRewards to remember the first one's keys.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using D = System.Collections.Generic.Dictionary<string, object>;

public class LeagueTests : GameTest
{
    /// <summary>
    /// The score key is a parameter, so the same rows serve "score" and "sum" boards. A null name
    /// leaves the key out.
    /// </summary>
    static D Row(string name, string key, long score)
    {
        var row = new D { { key, score } };
        if (name != null)
            row["name"] = name;
        return row;
    }

    [Fact]
    public void Ranking_SortsByScoreDown_FindsPlayer()
    {
        var list = new LeagueList("me", "score");
        list.UpdateList(new D { { "u1", Row("Ann", "score", 5) }, { "me", Row(null, "score", 9) }, { "u2", Row("Bob", "score", 7) } });
        // Rows sort by score, highest first: 9, 7, 5. A missing name reads as an empty string.
        Assert.Equal(new[] { "me", "u2", "u1" }, list.GetList().Select(s => s.userId));
        Assert.Equal(new[] { "", "Bob", "Ann" }, list.GetList().Select(s => s.userName));
        Assert.Equal(new[] { 9, 7, 5 }, list.GetList().Select(s => s.score));
        Assert.Equal(0, list.GetPlayerIndex());
        // When the player's row leaves the board, the index becomes -1.
        list.UpdateList(new D { { "u1", Row("Ann", "score", 5) } });
        Assert.Equal(-1, list.GetPlayerIndex());
    }

    [Fact]
    public void Ranking_ChangeStatusTellsUpDownOrSame()
    {
        var list = new LeagueList("me", "sum");
        D Board(long mine) => new D { { "me", Row("Me", "sum", mine) }, { "u1", Row("A", "sum", 5) }, { "u2", Row("B", "sum", 9) } };
        // The first update compares with place 1 (index 1).
        list.UpdateList(Board(1));
        // 1 is the lowest of 1, 5 and 9, so index 2. That is worse than index 1, giving -1.
        Assert.Equal(2, list.GetPlayerIndex());
        Assert.Equal(-1, list.GetChangeIndexStatus());
        // At 10 the player leads at index 0, better than the previous 2, giving 1.
        list.UpdateList(Board(10));
        Assert.Equal(1, list.GetChangeIndexStatus());
        // The same index again gives 0.
        list.UpdateList(Board(10));
        Assert.Equal(0, list.GetChangeIndexStatus());
    }

    static D Reward(long coins, int daysAgo)
    {
        // Medals are ten times the coins, so the tuple shows both came from the same record.
        long stamp = TimeConverter.CurTimestamp() - daysAgo * 86400000L;
        return new D { { "coins", coins }, { "medals", coins * 10 }, { "place", 3L }, { "timestamp", stamp } };
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(10, false)]
    public void Rewards_FirstSnapshotShowsOnlyNewestRecentOne(int daysAgo, bool shown)
    {
        var got = new List<(int, int, int)>();
        var rewards = new LeagueRewards((c, m, p) => got.Add((c, m, p)));
        var snap = new D { { "old", Reward(1, 30) }, { "new", Reward(2, daysAgo) } };
        // Updating twice with the same snapshot shows nothing more. Of a first snapshot only the
        // newest reward can show, and a ten-day-old one is not shown at all.
        rewards.Update(snap);
        rewards.Update(snap);
        Assert.Equal(shown ? new[] { (2, 20, 3) } : new (int, int, int)[0], got);
    }

    [Fact]
    public void Rewards_EachKeyGrantedOnceAcrossRestarts()
    {
        var got = new List<int>();
        var rewards = new LeagueRewards((c, m, p) => got.Add(c));
        // A first snapshot with only a 30-day-old reward marks it seen without granting it.
        rewards.Update(new D { { "a", Reward(1, 30) } });
        // b is new in a later snapshot, so it is granted even though it is 30 days old; a repeat
        // grants nothing.
        rewards.Update(new D { { "a", Reward(1, 30) }, { "b", Reward(2, 30) } });
        rewards.Update(new D { { "a", Reward(1, 30) }, { "b", Reward(2, 30) } });
        // A fresh instance grants only c, so a and b stayed known across it.
        new LeagueRewards((c, m, p) => got.Add(c)).Update(new D { { "a", Reward(1, 30) }, { "b", Reward(2, 30) }, { "c", Reward(3, 30) } });
        Assert.Equal(new[] { 2, 3 }, got);
    }
}
