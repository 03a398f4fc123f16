/*
 * Plays the daily quest end to end through the start's text commands (click, drag, wait, screen)
 * and checks the printed screen, the Animator triggers and the saved values. Start seeds today's
 * quest in storage before StartGame so the game picks it up. Run plays one game to the lose menu
 * and returns the quest's coins alone. Reflection reaches DailyManager's private holder to set its
 * day back and so fake midnight.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The daily quest played from the start: the slider, progress, finishing and the reward.</summary>
public class DailyPlayTests : StartTest
{
    /// <summary>
    /// Reaches private or public, static or instance members, here DailyManager's holder and
    /// DailyHolder's currentDay.
    /// </summary>
    const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Starts the program on the prefs file, with today's quest chosen first if a type is given.
    /// Returns what it printed.</summary>
    string Start(DailyEnum? type = null, int count = 0, int index = 0)
    {
        if (type != null) {
            Storage.SetLastDailyDay(Today);
            Storage.SetLastDailyType(type.Value);
            Storage.SetLastDailyCount(count);
            Storage.SetLastDailyIndex(index);
        }
        return StartGame();
    }

    /// <summary>The day number the game keeps for today.</summary>
    static int Today { get { return (DateTime.Today - DateTime.MinValue).Days; } }

    /// <summary>A run: starts it, swipes to each x in turn (a lane change each), drives on into the
    /// traffic and waits for the lose menu. Returns the coins the lose menu paid.</summary>
    static int Run(params int[] swipes)
    {
        // Restart is clicked when a lose menu is still up from the previous run, otherwise Play;
        // traffic stays off while swiping, so the run cannot end before the lane changes are done.
        Do(GameObject.Find("LoseMenu") != null ? "click Restart" : "click Play", "click StandardControls", "click Close", "touch 540 900");
        Traffic(false);
        foreach (int x in swipes)
            Do("wait 0.5", "drag " + x + " 900");
        Do("wait 0.5");
        Traffic(true);
        Assert.True(Until(() => Dead, 30));
        int before = Balance();
        Do("release", "wait 1.6", "click NoThanks");
        Assert.NotNull(GameObject.Find("LoseMenu"));
        // Taking a tenth of the score, floored, from the coins gained leaves the quest's coins: a
        // rise of 85 at score 100 gives 85 - 10 = 75, and a run with no quest reward gives 0.
        return Balance() - before - Mathf.FloorToInt(Score * 0.1f);
    }

    static GameObject Slider(string part) { return Find(part, "DailySlider"); }

    [Fact]
    public void Slider_ShowsDayAndQuest_ButtonOpensAndCloses_GameStartCloses()
    {
        // Index 2 shows as DAY 3; three clicks on the button give Open, Close, Open, and Play
        // closes the slider again.
        Start(DailyEnum.ChangeLaneSum, 0, 2);
        string screen = Do("screen");
        Assert.Contains("MenuCanvas/DailySlider/Quest: <size=34>DAY 3:</size>  Change lane 15 times in total", screen);
        Assert.Contains("MenuCanvas/DailySlider/DailyButtonText: Daily quest", screen);
        Assert.True(Slider("Bangs").activeSelf);
        Assert.True(Slider("Stamps").activeSelf);
        Assert.False(Slider("Day6Stamp").activeSelf);
        var anim = GameObject.Find("DailySlider").GetComponent<Animator>();
        Do("click DailyButton", "click DailyButton", "click DailyButton");
        Assert.Equal(new[] { "Open", "Close", "Open" }, anim.triggers);
        Do("click Play");
        Assert.Equal("Close", anim.triggers.Last());
    }

    [Fact]
    public void SingleGameQuest_StartsOverEachRun()
    {
        // Neither the saved 3 nor each run's three lane changes carry over into a total, and
        // neither reaches the 4 needed in one game, so index 0 still shows DAY 1.
        Start(DailyEnum.ChangeLane, 3);
        Assert.Equal(0, Run(900, 540, 180));
        Assert.Equal(0, Run(900, 540, 180));
        Assert.False(Storage.GetLastDailyFinished());
        Assert.Contains("DailySlider/Quest: <size=34>DAY 1:</size>  Change lane 4 times", Do("screen"));
    }

    [Fact]
    public void TotalQuest_AddsUpAcrossRunsAndStarts_DayFivePaysTheTank()
    {
        Start(DailyEnum.GameCountSum, 8, 4);
        // One game brings 8 to 9; the restarted program resumes at 9. The next game makes 10 and
        // finishes day five (index 4), whose reward is the tank rather than coins, so Run gives 0.
        Run();
        Assert.Equal(9, Storage.GetLastDailyCount());
        Start();
        Assert.Equal(0, Run());
        Assert.Equal(1, Balance("Tank_id"));
        Assert.True(Slider("Day6Stamp").activeSelf);
        Assert.False(Slider("Stamps").activeSelf);
    }

    [Fact]
    public void Finishing_PaysAtLoseMenu_ComeBackLater_NewDayBringsAnotherQuestWithBangs()
    {
        Start(DailyEnum.ChangeLane);
        // Four swipes, the last one back to x 540, make four lane changes; day one (index 0) pays
        // 75 and the index moves to 1.
        Assert.Equal(75, Run(900, 540, 180, 540));
        Assert.True(Storage.GetLastDailyFinished());
        Assert.Equal(1, Storage.GetLastDailyIndex());
        string screen = Do("wait 1.5", "screen");
        Assert.Contains("DailySlider/Quest: Come back later", screen);
        Assert.Matches(@"DailySlider/DailyButtonText: \d+ <size=20>(hour|min)</size>", screen);
        Assert.False(Slider("Bangs").activeSelf);

        // Midnight passes: the day the holder keeps is no longer today.
        object holder = typeof(DailyManager).GetField("holder", Any).GetValue(DailyManager.Instance);
        // With yesterday as the holder's day, the next check within 1.5 s sees a new day and picks
        // another quest, shown as DAY 2.
        typeof(DailyHolder).GetField("currentDay", Any).SetValue(holder, Today - 1);
        screen = Do("wait 1.5", "screen");
        Assert.NotEqual(DailyEnum.ChangeLane, Storage.GetLastDailyType());
        Assert.Matches(@"DailySlider/Quest: <size=34>DAY 2:</size>  \w", screen);
        Assert.Contains("DailySlider/DailyButtonText: Daily quest", screen);
        Assert.True(Slider("Bangs").activeSelf);
    }

    [Fact]
    public void LoseMenu_ShowsTheQuestsCoins_OnlyOnTheRunThatPaysThem()
    {
        Start(DailyEnum.ChangeLane);
        Assert.Equal(75, Run(900, 540, 180, 540));
        Assert.Contains("LoseMenu/DailyReward: +75", Do("screen"));
        // The quest pays only once, so the next run shows no DailyReward line.
        Assert.Equal(0, Run());
        Assert.DoesNotContain("DailyReward", Do("screen"));
    }

    [Fact]
    public void FinishedThenClosedBeforeTheLoseMenu_PaysAtTheNextStartsLoseMenu()
    {
        Start(DailyEnum.ChangeLane);
        // The run stops after the fourth swipe without crashing, so the quest is finished and
        // saved but not yet paid.
        Do("click Play", "click StandardControls", "click Close", "touch 540 900");
        Traffic(false);
        foreach (int x in new[] { 900, 540, 180, 540 })
            Do("wait 0.5", "drag " + x + " 900");
        Do("wait 0.5");
        Assert.True(Storage.GetLastDailyFinished());
        StartGame();
        Assert.Equal(75, Run());
    }

    [Fact]
    public void SaveFromTheSameDayOfAnotherMonth_IsOld_NewQuest()
    {
        // A quest finished on this day of the month, as saved before: the day of the month alone.
        Storage.SetLastDailyDay(DateTime.Now.Day);
        Storage.SetLastDailyType(DailyEnum.ChangeLane);
        Storage.SetLastDailyFinished(true);
        // A day of the month, 1 to 31, read as a day count since DateTime.MinValue lies far in the
        // past, so the start calls the data too old and saves Today.
        Assert.Contains("Daily: data is too old", Start());
        Assert.Equal(Today, Storage.GetLastDailyDay());
        Assert.NotEqual(DailyEnum.ChangeLane, Storage.GetLastDailyType());
        Assert.Matches(@"DailySlider/Quest: <size=34>DAY 1:</size>  \w", Do("screen"));
    }
}
